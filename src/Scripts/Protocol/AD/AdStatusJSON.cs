/*
 * Bodies for the ad status call. The request adds only an empty request object to the common
 * fields, and the response lists ads with their priority, percent, daily limit and today's count.
 */
using System;

[Serializable]
public class AdStatusRequestJSON : IRequestJSON
{
	public Request request;
	public AdStatusRequestJSON(){ request = new Request (); }

	[Serializable]
	public class Request
	{

	}
}

[Serializable]
public class AdStatusResponseJSON : IResponseJSON
{
	public Response response;

	[Serializable]
	public class Response
	{
		public Ad[] ads; 	// 広告リスト
	}

	[Serializable]
	public class Ad
	{
		public int id;  		// 広告ID
		public string name; 	// 広告名
		public int percent; 	// ％
		public int priority; 	// 優先順位
		public int limit_count; 	// 上限
		public int today_count; 	// 今日の消費
	}
}
