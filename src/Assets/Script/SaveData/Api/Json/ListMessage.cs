/*
 * Defines the request body for listing messages, with the same offset, limit and unread-flag
 * fields as ListLikeRequestJSON.
 */
using System;

// メッセージ一覧取得
//////////////////////////////

[Serializable]
public class ListMessageRequestJSON : IRequestJSON
{
	public Request request;

	public ListMessageRequestJSON(int _offset, int _limit, int _unread_flag) {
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
