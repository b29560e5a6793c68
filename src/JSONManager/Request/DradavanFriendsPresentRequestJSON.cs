/*
 * Request body for the give-away call. The constructor places the given id in
 * request.character_id, the only field sent.
 */
using UnityEngine;
using System;

/// <summary>
/// フレンドズを譲る
/// </summary>
[Serializable]
public class DradavanFriendsPresentRequestJSON : IRequestJSON
{
	[Serializable]
	public class Request {
		public int character_id;
	}
	
	public Request request;
	
	public DradavanFriendsPresentRequestJSON(int id) : base()
	{
		request = new Request();
		request.character_id = id;
	}
}
