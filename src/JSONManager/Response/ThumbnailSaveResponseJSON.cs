/*
 * Reply to saving a thumbnail; it carries only an int success value read from the JSON.
 */
using System;
using UnityEngine;

/// <summary>
/// サムネイルを登録する
/// </summary>
[Serializable]
public class ThumbnailSaveResponseJSON : IResponseJSON
{
	[Serializable]
	public class Response{
		public int success;
	}

	public Response response;
}
