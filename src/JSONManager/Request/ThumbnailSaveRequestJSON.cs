/*
 * Request body for saving a thumbnail. Its request block has no fields, and the constructor only
 * creates it.
 */
using System;
using UnityEngine;

/// <summary>
/// サムネイルを登録する
/// </summary>
[Serializable]
public class ThumbnailSaveRequestJSON : IRequestJSON
{
	[Serializable]
	public class Request
	{
	}

	public Request request;

	public ThumbnailSaveRequestJSON( ) : base()
	{
		this.request = new Request()
		{
		};
	}
}
