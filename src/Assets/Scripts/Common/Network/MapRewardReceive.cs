/*
 * Sends a reward id and reads back the user's stone and drop counts and a nested Life block. The
 * using System directive lets the attributes be written as [Serializable], which marks each nested
 * class so JsonUtility will fill it.
 */
using System;
using UnityEngine;

[Serializable]
public class MapRewardReceiveRequestJSON : IRequestJSON
{
	[Serializable]
	public class Request
	{
		public int reward_id;
	}
	
	// リクエストデータ
	public Request request;
	
	// コンストラクタ
    public MapRewardReceiveRequestJSON(int id)
    {
		// パラメータ代入
		this.request = new Request()
		{
			reward_id = id
		};
    }	
}

[Serializable]
public class MapRewardReceiveResponseJSON : IResponseJSON
{
	[Serializable]
	public class Response {
		public User 	user;
	}

	[Serializable]
	public class User {
		public int 		stone;
		public int 		drop;
		public Life 	life;
	}
	
	[Serializable]
	public class Life {
		public int 		max_life;
		public int 		life;
		public int 		recovery_rest_time;
		public int 		recovery_time;
	}

	// レスポンスデータ
	public Response response;
	
	// コンストラクタ
    public MapRewardReceiveResponseJSON()
    {
    }
}
