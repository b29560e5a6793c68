/*
 * Reply with store product details. response is an array with one entry per product, giving paid
 * and free quantities and the goods granted.
 */
using System;
using UnityEngine;

/// <summary>
/// ストアで課金するためのステータスを取得するレスポンス
/// </summary>
[Serializable]
public class StoreProductResponseJSON : IResponseJSON
{
	[Serializable]
	public class Response
	{
		public string product_id;
		public int quantity_pay;
		public int quantity_free;
		public int goods_id;
		public int goods_type_id;
	}

	public Response[] response;

	/// <summary>
	/// Built in code rather than parsed from JSON; in both entries, goods_id and goods_type_id stay
	/// 0.
	/// </summary>
	public static StoreProductResponseJSON Debug()
	{
		return new StoreProductResponseJSON()
		{
			response = new Response[]
			{
				new Response()
				{
					product_id = "test1",
					quantity_pay = 100,
					quantity_free = 0
				},
				new Response()
				{
					product_id = "test2",
					quantity_pay = 1000,
					quantity_free = 100
				}
			}
		};
	}
}
