/*
 * Reply for one series' character list. It holds a total, the series id, and one entry per
 * character with is_have and rare_id, all read by field name.
 */
using UnityEngine;
using System;

/// <summary>
/// フレンドズ一覧取得
/// </summary>
[Serializable]
public class DradavanFriendsListResponseJSON : IResponseJSON
{
	[Serializable]
	public class Response{
		public int total;
		public int series_id;
		public Character[] character_list;
	}

	[Serializable]
	public class Character {
		public int character_id;
		public int is_have;
		public int rare_id;
	}
	
	public Response response;
}
