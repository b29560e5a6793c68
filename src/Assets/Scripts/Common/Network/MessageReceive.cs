/*
 * Sends one message id and reads back a sender user id, a goods id, a goods type id and a count,
 * together with stone, drop and a Life block.
 */
using UnityEngine;

[System.Serializable]
public class MessageReceiveRequestJSON : IRequestJSON
{
	[System.Serializable]
	public class Request
	{
		public string message_id;
	}
	
	// リクエストデータ
	public Request request;
	
	// コンストラクタ
    public MessageReceiveRequestJSON(string _id)
    {
		// パラメータ代入
		this.request = new Request()
		{
			message_id = _id
		};
    }	
}

[System.Serializable]
public class MessageReceiveResponseJSON : IResponseJSON
{
	[System.Serializable]
	public class Response
	{
		public int from_user_id;
		public int goods_id;
		public int goods_type_id;
		public int give_count;
		public int stone;
		public int drop;
		/// <summary>
		/// This Life is a separate nested type from the Life classes in other reply classes, even
		/// though the four fields match, so values cannot be assigned across them.
		/// </summary>
		public Life life;
	}

	[System.Serializable]
	public class Life
	{
		public int max_life;
		public int life;
		public int recovery_rest_time;
		public int recovery_time;
	}
	
	// レスポンスデータ
	public Response response;
	
	// コンストラクタ
    public MessageReceiveResponseJSON()
    {
    }
}
