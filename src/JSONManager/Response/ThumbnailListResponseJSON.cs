/*
 * Holds a user-list reply in which each user has an int id, a thumbnail address, a name and a
 * number. Debug returns five sample users, with ids 1 to 5 and numbers 100 to 500, parsed from an
 * embedded literal. This lets the list be shown without a server call.
 */
using System;
using UnityEngine;

[Serializable]
public class ThumbnailListResponseJSON : IResponseJSON
{
	[Serializable]
	public class Response{
		public User[] user_list;
	}

	[Serializable]
	public class User{
		public int user_id;
		public string thumbnail_url ;
		public string name ; 
		public int number;
	}

	public Response response;

	/// <summary>
	/// デバッグ用
	/// </summary>
	/// <returns>The debug.</returns>
	public static ThumbnailListResponseJSON Debug()
	{
		// Each call parses the literal anew, so every caller gets its own array to change.
		return JsonUtility.FromJson<ThumbnailListResponseJSON>(
			@"
			{
				""response"" : {
					""user_list"" : [
						{ ""user_id"" : 1, ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"", ""name"" : ""テスト"", ""number"" : 100 },
						{ ""user_id"" : 2, ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"", ""name"" : ""テスト"", ""number"" : 200 },
						{ ""user_id"" : 3, ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"", ""name"" : ""テスト"", ""number"" : 300 },
						{ ""user_id"" : 4, ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"", ""name"" : ""テスト"", ""number"" : 400 },
						{ ""user_id"" : 5, ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"", ""name"" : ""テスト"", ""number"" : 500 }
					]
				}
			}
		");
	}
}
