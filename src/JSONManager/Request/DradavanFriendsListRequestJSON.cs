/*
 * Request body for one series' character list. The constructor takes the series id and asks for up
 * to 10000 entries from offset 0, so one call returns the list in a single page.
 */
using UnityEngine;
using System;

/// <summary>
/// フレンドズ一覧取得
/// </summary>
[Serializable]
public class DradavanFriendsListRequestJSON : IRequestJSON
{
	[Serializable]
	public class Request {
		public int offset;
		public int limit;
		public int series_id;
	}
	
	public Request request;
	
	public DradavanFriendsListRequestJSON(int id) : base()
	{
		request = new Request();
		request.offset = 0;
		request.limit = 10000;
		request.series_id = id;
	}
}
