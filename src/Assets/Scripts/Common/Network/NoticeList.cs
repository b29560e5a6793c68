/*
 * Requests a page of notices filtered by platform and display type, and reads back the matching
 * Result rows with a total count. The constructor copies its four arguments without checks.
 */
using UnityEngine;

[System.Serializable]
public class NoticeListRequestJSON : IRequestJSON
{
	[System.Serializable]
	public class Request
	{
		public string 	platform;
		public int 		display_type;
		public int 		offset;
		public int 		limit;
	}
	
	// リクエストデータ
	public Request request;
	
	// コンストラクタ
    public NoticeListRequestJSON(string _platform, int type, int _offset, int _limit)
    {
		// パラメータ代入
		this.request = new Request()
		{
			platform        = _platform,
			display_type    = type,
			offset          = _offset,
			limit           = _limit
		};
    }	
}

[System.Serializable]
public class NoticeListResponseJSON : IResponseJSON
{
	[System.Serializable]
	public class Response
	{
		public Result[] results;
		public int total;
	}

	[System.Serializable]
	public class Result : IModalScrollViewData
	{
		public int id;
		/// <summary>
		/// start_at and end_at stay as raw strings; nothing here parses them into dates.
		/// </summary>
		public string start_at;
		public string end_at;
		public string platform;
		public int designated_user_id;
		public int display_type;
		public int notice_type;
		public int priority;
		public string title;
		public string description;
		public int compensation_id;
		/// <summary>
		/// read_flag is a bool, where the other flags in this code are ints.
		/// </summary>
		public bool read_flag;
	}
	
	// レスポンスデータ
	public Response response;
	
	// コンストラクタ
    public NoticeListResponseJSON()
    {
    }
}
