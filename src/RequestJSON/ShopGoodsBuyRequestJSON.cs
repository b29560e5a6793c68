/*
 * Request body for buying shop goods. request is a list that the constructor creates empty, and
 * each AddItem call appends one entry to it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// アイテム購入
/// </summary>
[Serializable]
public class ShopGoodsBuyRequestJSON : IRequestJSON
{
	[Serializable]
	public class Request
	{
		public int shop_goods_id; 
		public int count; 
	}

	public List<Request> request ;

	public ShopGoodsBuyRequestJSON() : base()
	{
		request = new List<Request>();
	}

	/// <summary>
	/// アイテムを追加
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="quantity">Quantity.</param>
	public void AddItem(int id , int quantity){
		// Entries are not merged: AddItem(3, 2) followed by AddItem(3, 1) sends two separate
		// entries for id 3.
		request.Add (new Request(){ shop_goods_id = id , count = quantity });
	}
}
