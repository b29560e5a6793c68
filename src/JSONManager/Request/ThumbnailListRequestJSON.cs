/*
 * Request body for the user list. Its request block has no fields, and the constructor only
 * creates it.
 */
using System;
using UnityEngine;

/// <summary>
/// friends,近くのユーザー一覧を取得する
/// </summary>
[Serializable]
public class ThumbnailListRequestJSON : IRequestJSON
{
	[Serializable]
	public class Request
	{
	}

	public Request request;

	public ThumbnailListRequestJSON( ) : base()
	{
		this.request = new Request()
		{
		};
	}
}
