/*
 * Request body asking for one character's details. The constructor copies the given id into
 * request.character_id, the only field sent.
 */
using UnityEngine;
using System;

/// <summary>
/// フレンドズステータス詳細
/// </summary>
[Serializable]
public class DradavanFriendsDetailRequestJSON : IRequestJSON
{
	[Serializable]
	public class Request {

		public int character_id;
	}
	
	public Request request;
	
	public DradavanFriendsDetailRequestJSON(int id) : base()
	{
		request = new Request();
		request.character_id = id;
	}
}
