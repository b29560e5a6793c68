/*
 * Defines the request and response bodies for fetching the gacha list. The request always sends
 * platform "all" and display_type 0. The response is an array of gacha definitions, each giving
 * its schedule, text, price and integer flags.
 */
using System;
using UnityEngine;

// ガチャリスト取得
//////////////////////////////

[Serializable]
public class GachaListRequestJSON : IRequestJSON
{
	public Request request;

	/// <summary>
	/// Takes no parameters, so a caller cannot request another platform or display type without
	/// changing this constructor.
	/// </summary>
	public GachaListRequestJSON () {
		request = new Request () {
			platform = "all",
			display_type = 0
		};
	}

	[Serializable]
	public class Request
	{
		public string platform;
		public int display_type;
	}
}

[Serializable]
public class GachaListResponseJSON : IResponseJSON
{
	/// <summary>
	/// JsonUtility cannot parse a top-level JSON array, so the array sits under the "response" key
	/// of a wrapping object.
	/// </summary>
	public Response[] response;

	[Serializable]
	public class Response
	{
		public int id;
		public string start_at;
		public string end_at;
		public string platform;
		public int display_type;
		public int alias_gacha_id;
		public string title;
		public string description;
		public string notice_text;
		public string common_css;
		public int execute_count;
		public int display_count;
		public int effect_type;
		public int price;
		public int price_type;
		public int limit_count;
		public int free_count;
		public int discount_flag;
		public int item_flag;
		public int box_flag;
		public int complete_flag;
		public int fever_flag;
		public int time_sale_flag;
		public int bonus_flag;
		public int current_free_count;
	}
}
