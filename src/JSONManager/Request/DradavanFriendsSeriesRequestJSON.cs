/*
 * Request body for the series list; it takes no arguments. The constructor fixes paging at offset
 * 0 and limit 10000, so all series come in one page.
 */
using UnityEngine;
using System;

/// <summary>
/// フレンドズシリーズ取得
/// </summary>
[Serializable]
public class DradavanFriendsSeriesRequestJSON : IRequestJSON
{
	[Serializable]
	public class Request {
		public int offset;
		public int limit;
	}
	
	public Request request;
	
	public DradavanFriendsSeriesRequestJSON() : base()
	{
		request = new Request();
		request.offset = 0;
		request.limit = 10000;
	}
}
