/*
 * Reply listing characters gained by walking. give_times holds each start and end as strings,
 * which are not parsed here. characters lists each id with its series_id and goods_flag.
 */
using UnityEngine;
using System;

/// <summary>
/// ウォーキングで増えたキャラクター一覧
/// </summary>
[Serializable]
public class DradavanFriendsWalkListResponseJSON : IResponseJSON
{
	[Serializable]
	public class Response{
		public GiveTime[] give_times;
		public Character[] characters;
	}

	[Serializable]
	public class GiveTime {
		public string start;
		public string end;
	}

	[Serializable]
	public class Character {
		public int id;
		public int series_id;
		public int goods_flag;
	}
	
	public Response response;
}
