/*
 * Reply for the series list: a total, plus one entry per series with its id and is_have value,
 * read by field name.
 */
using UnityEngine;
using System;

/// <summary>
/// フレンドズシリーズ取得
/// </summary>
[Serializable]
public class DradavanFriendsSeriesResponseJSON : IResponseJSON
{
	[Serializable]
	public class Response{
		public int total;
		public Series[] series_list;
	}

	[Serializable]
	public class Series {
		public int series_id;
		public int is_have;
	}
	
	public Response response;
}
