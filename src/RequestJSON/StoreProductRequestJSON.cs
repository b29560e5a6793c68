/*
 * Request body holding the store product ids to look up. The constructor stores the caller's array
 * itself, not a copy, in request.product_id.
 */
using System;
using UnityEngine;

/// <summary>
/// ストアで課金するためのステータスを取得する
/// </summary>
[Serializable]
public class StoreProductRequestJSON : IRequestJSON
{
	[Serializable]
	public class Request
	{
		public string[] product_id;
	}

	public Request request;

	public StoreProductRequestJSON( string[] ids ) : base()
	{
		this.request = new Request()
		{
			product_id = ids
		};
	}
}
