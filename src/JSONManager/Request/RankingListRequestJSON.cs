/*
 * Request body for a ranking page. Arguments come as type, offset, limit, so (1, 20) asks for 20
 * entries starting at offset 20; with offset and limit left out, the first 20 entries are
 * requested.
 */
using System;
using UnityEngine;

/// <summary>
/// ランキングリストを取得する
/// </summary>
[Serializable]
public class RankingListRequestJSON : IRequestJSON
{
	[Serializable]
	public class Request
	{

		public int type; 
		public int limit; 
		public int offset; 
	}

	public Request request;

	public RankingListRequestJSON( int _type, int _offset = 0, int _limit = 20 ) : base()
	{
		this.request = new Request()
		{
			type = _type,
			offset = _offset,
			limit = _limit
		};
	}
}
