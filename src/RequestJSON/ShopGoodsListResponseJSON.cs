/*
 * Holds the shop goods reply. Each Item carries its sale window as start_at and end_at strings,
 * along with platform, price data, limits and a summary list of bundled goods. Debug returns one
 * sample item parsed from a literal.
 */
using System;
using UnityEngine;

/// <summary>
///  ショップアイテム取得のレスポンス
/// </summary>
[Serializable]
public class ShopGoodsListResponseJSON : IResponseJSON
{
	[Serializable]
	public class Response
	{
		public Item[] shop_goods;
	}

	[Serializable]
	public class Item
	{
		public int id ; 
		public string start_at;
		public string end_at;
		public string platform;
		public int designated_user_id;
		public int display_type;
		public int priority;
		public int shop_goods_summary_number;
		public string title ;
		public string description;
		public int goods_id;
		public int goods_type_id;
		public int give_count;
		public int price;
		public int price_type;
		public int day_limit_count;
		public int unlock_quest_id;
		public Summary[] shop_goods_summary;
		/// <summary>
		/// JsonUtility matches fields by exact name, so this field must stay named can_bay to keep
		/// reading that key.
		/// </summary>
		public bool can_bay;
		public int[] category_ids;

	}

	[Serializable]
	public class Summary
	{
		public int id;
		public int number;
		public int goods_id;
		public int goods_type_id;
		public int give_count;
	}

	public Response response;



	public static ShopGoodsListResponseJSON Debug()
	{
		// Keys missing from the literal read as 0; here, price_type, goods_id and the summary's id
		// all come back as 0.
		return JsonUtility.FromJson<ShopGoodsListResponseJSON>(
			@"
			{
				""response"" : {
					""shop_goods"" : 
					[
						{""id"" : 1, ""title"" : ""タイトル"", ""description"" : ""説明"", ""give_count"" : 5, ""price"" : 100,
						""shop_goods_summary"" : [{""give_count"" : 15}], ""can_bay"" : true}
					]
				}
			}
		");
	}
}
