/*
 * Reply for one character's details, read from JSON by field name. It holds the character, series
 * and rare ids, plus a list of present items with goods ids and counts.
 */
using UnityEngine;
using System;

/// <summary>
/// フレンドズステータス詳細
/// </summary>
[Serializable]
public class DradavanFriendsDetailResponseJSON : IResponseJSON
{
	[Serializable]
	public class Response{
		public int character_id;
		public int series_id;
		public int rare_id;
		public PresentItem[] present_item;
	}

	[Serializable]
	public class PresentItem {
		public int goods_id;
		public int goods_type_id;
		public int give_count;
	}
	
	public Response response;
}
