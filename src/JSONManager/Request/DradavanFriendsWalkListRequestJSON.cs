/*
 * Request body for characters gained by walking. The constructor stores the given id as
 * request.user_id, the only field sent.
 */
using UnityEngine;
using System;

/// <summary>
/// ウォーキングで増えたキャラクター一覧
/// </summary>
[Serializable]
public class DradavanFriendsWalkListRequestJSON : IRequestJSON
{
	[Serializable]
	public class Request {
		public int user_id;
	}
	
	public Request request;
	
	public DradavanFriendsWalkListRequestJSON(int id) : base()
	{
		request = new Request();
		request.user_id = id;
	}
}
