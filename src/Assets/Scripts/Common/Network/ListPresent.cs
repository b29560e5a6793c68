/*
 * Pairs the request and reply shapes for a paged present list, both handled through Unity's
 * JsonUtility, plus a static Debug method that parses fixed text. The request carries offset,
 * limit and unread_flag exactly as the constructor receives them, with no range checks. The reply
 * mirrors the message list reply, but its rows lack is_follow and remaining_time.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ListPresentRequestJSON : IRequestJSON
{
	// リクエストデータ
	public Request request;
	
	// コンストラクタ
    public ListPresentRequestJSON(int _offset, int _limit, int _unread_flag)
    {
		// パラメータ代入
		this.request = new Request()
		{
			offset = _offset,
			limit = _limit,
			unread_flag = _unread_flag
		};
    }	
	
	/// <summary>
	/// The constructor fills every field, so a serialized request always has all three keys, even
	/// when a value is 0.
	/// </summary>
	[System.Serializable] public class Request
	{
		public int 	offset;
		public int 	limit;
		public int 	unread_flag;
	}
}

[System.Serializable]
public class ListPresentResponseJSON : IResponseJSON
{
	[System.Serializable]
	public class Response
	{
		public List[] list;
		public Unread unread;
	}

	[System.Serializable]
	public class List : IModalScrollViewData
	{
		public string	 message_id;
		public int		 message_type;
		public int		 user_id;
		public string	 thumbnail_url;
		public string	 name;
		public Goods	 goods;
	}
	
	[System.Serializable]
	public class Unread
	{
	        public int presents;
	        public int messages;
	        public int likes;
	}
	
	[System.Serializable]
	public class Goods
	{
		public int id;
		public int type;
		public int give_count;
	}
	
	// レスポンスデータ
	public Response response;

	// コンストラクタ
    public ListPresentResponseJSON()
    {
    }

	// デバッグデータ
	public static ListPresentResponseJSON Debug()
	{
		// Debug ignores paging and always parses the same text, which holds two rows with
		// message_id "11" and "12".
		return JsonUtility.FromJson<ListPresentResponseJSON>(
			"\n\t\t\t{\n\t\t\t\t\"response\" : [\n" +
			"\t\t\t\t\t{\"user_id\" : 1, \"message_id\" : \"11\", \"message_type\" : 0, \"name\" : \"あいうえお\", \"thumbnail_url\" : \"http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg\", \"goods\" : [{\"id\" : 0, \"type\" : 0, \"give_count\" : 20}]},\n" +
			"\t\t\t\t\t{\"user_id\" : 2, \"message_id\" : \"12\", \"message_type\" : 1, \"name\" : \"かきくけこ\", \"thumbnail_url\" : \"http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg\", \"goods\" : [{\"id\" : 1, \"type\" : 1, \"give_count\" : 10}]}\n" +
			"\t\t\t\t]\n\t\t\t}\n\t\t");
	}
}
