/*
 * Reply to a purchase. It holds the user's stone and drop balances after buying, and one Item per
 * granted goods entry with ids, counts and an int create_time.
 */
using UnityEngine;
using System;

/// <summary>
/// アイテム購入
/// コンティニュー購入
/// </summary>
[Serializable]
public class ShopGoodsBuyResponseJSON : IResponseJSON
{
	[Serializable]
	public class Response
	{
		public User user;
		public Item[] shop_goods;
	}

	[Serializable]
	public class User
	{
		public int stone;
		public int drop;
	}

	[Serializable]
	public class Item
	{
		public int unique_id;
		public int user_id;
		public int create_time;
		public int id;
		public int number;
		public int goods_id;
		public int goods_type_id;
		public int give_count;
	}

	public Response response;

}
