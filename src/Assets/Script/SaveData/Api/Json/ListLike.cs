/*
 * Defines the request and response bodies for listing received likes by offset and limit, with an
 * unread flag. It also supplies canned paged responses for development. Debug returns ten entries
 * at offset 0 and five at offset 10, and any other offset and limit pair goes to DebugNoneList. A
 * caller paging by 10 therefore sees a full page, then a short page, then an empty one. Each list
 * entry implements IModalScrollViewData, and the response also carries unread counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// いいね一覧取得
//////////////////////////////

[Serializable]
public class ListLikeRequestJSON : IRequestJSON
{
	public Request request;

	/// <summary>
	/// Copies the three arguments straight into the request, with no range checks on offset or
	/// limit.
	/// </summary>
	public ListLikeRequestJSON(int _offset, int _limit, int _unread_flag) {
		request = new Request () {
			offset = _offset,
			limit = _limit,
			unread_flag = _unread_flag
		};
	}

	[Serializable]
	public class Request
	{
		public int offset;
		public int limit;
		public int unread_flag;
	}
}

[Serializable]
public class ListLikeResponseJSON : IResponseJSON
{
	public Response response;

	// 開発用仮レスポンス
	public static ListLikeResponseJSON Debug (int offset, int limit)
	{
		// Only an exact match of offset 0 and limit 10 gives this ten-entry page. Any other limit
		// at offset 0 falls through to the empty list.
		if (offset == 0 && limit == 10) {
			// The samples have no thumbnail_url and no unread object, so those fields are left
			// however JsonUtility leaves missing keys.
			return JsonUtility.FromJson<ListLikeResponseJSON>(@"
			{
				""response"" : { ""list"": [
					{ ""user_id"" : 483, ""message_id"" : ""11"", ""message_type"" : 0, ""name"" : ""おりーぶ"", ""remaining_time"" : 20 },
					{ ""user_id"" : 483, ""message_id"" : ""11"", ""message_type"" : 0, ""name"" : ""おりーぶ"", ""remaining_time"" : 20 },
					{ ""user_id"" : 483, ""message_id"" : ""11"", ""message_type"" : 0, ""name"" : ""おりーぶ"", ""remaining_time"" : 20 },
					{ ""user_id"" : 483, ""message_id"" : ""11"", ""message_type"" : 0, ""name"" : ""おりーぶ"", ""remaining_time"" : 20 },
					{ ""user_id"" : 483, ""message_id"" : ""11"", ""message_type"" : 0, ""name"" : ""おりーぶ"", ""remaining_time"" : 20 },
					{ ""user_id"" : 483, ""message_id"" : ""11"", ""message_type"" : 0, ""name"" : ""おりーぶ"", ""remaining_time"" : 20 },
					{ ""user_id"" : 483, ""message_id"" : ""11"", ""message_type"" : 0, ""name"" : ""おりーぶ"", ""remaining_time"" : 20 },
					{ ""user_id"" : 483, ""message_id"" : ""11"", ""message_type"" : 0, ""name"" : ""おりーぶ"", ""remaining_time"" : 20 },
					{ ""user_id"" : 483, ""message_id"" : ""11"", ""message_type"" : 0, ""name"" : ""おりーぶ"", ""remaining_time"" : 20 },
					{ ""user_id"" : 483, ""message_id"" : ""11"", ""message_type"" : 0, ""name"" : ""おりーぶ"", ""remaining_time"" : 20 }
				]}
			}");
		}
		// This second page has five entries, fewer than the limit of 10, so it is the last page
		// with data.
		if (offset == 10 && limit == 10) {
			return JsonUtility.FromJson<ListLikeResponseJSON>(@"
			{
				""response"" : { ""list"": [
					{ ""user_id"" : 483, ""message_id"" : ""11"", ""message_type"" : 0, ""name"" : ""おりーぶ"", ""remaining_time"" : 20 },
					{ ""user_id"" : 483, ""message_id"" : ""11"", ""message_type"" : 0, ""name"" : ""おりーぶ"", ""remaining_time"" : 20 },
					{ ""user_id"" : 483, ""message_id"" : ""11"", ""message_type"" : 0, ""name"" : ""おりーぶ"", ""remaining_time"" : 20 },
					{ ""user_id"" : 483, ""message_id"" : ""11"", ""message_type"" : 0, ""name"" : ""おりーぶ"", ""remaining_time"" : 20 },
					{ ""user_id"" : 483, ""message_id"" : ""11"", ""message_type"" : 0, ""name"" : ""おりーぶ"", ""remaining_time"" : 20 }
				]}
			}");
		}
		// Calls such as Debug(20, 10) land here and return an empty list.
		return DebugNoneList ();
	}

	/// <summary>
	/// Parses "list": [] so that callers get a zero-length array rather than a missing list.
	/// </summary>
	public static ListLikeResponseJSON DebugNoneList ()
	{
		return JsonUtility.FromJson<ListLikeResponseJSON>(@"
			{
				""response"" :  { ""list"": []}
			}");
	}

	[Serializable]
	public class Response
	{
		/// <summary>
		/// The nested type is named List, so inside this class that name refers to this type, not
		/// System.Collections.Generic.List.
		/// </summary>
		public List[] list;
		/// <summary>
		/// Gives unread totals for presents, messages and likes, returned beside the page.
		/// </summary>
		public Unread unread;
	}

	[Serializable]
	public class List : IModalScrollViewData
	{
		/// <summary>
		/// This is a string in the JSON, unlike the integer user_id.
		/// </summary>
		public string message_id;
		public int message_type;
		public int user_id;
		public string thumbnail_url;
		public string name;
		public int remaining_time;
	}

	[Serializable]
	public class Unread
	{
		public int presents;
		public int messages;
		public int likes;
	}
}
