/*
 * Requests a batch receive and reads back an array of Receive_list entries, each naming a message
 * id with a goods id, type id and count. The reply also carries stone, drop and a Life block.
 */
using UnityEngine;

[System.Serializable]
public class MessageReceiveMultipleRequestJSON : IRequestJSON
{
	[System.Serializable]
	public class Request
	{
		/// <summary>
		/// The constructor takes no arguments and always sets this to 2, so callers cannot choose
		/// another value through it.
		/// </summary>
		public int box_type;
	}
	
	// リクエストデータ
	public Request request;
	
	// コンストラクタ
    public MessageReceiveMultipleRequestJSON()
    {
		// パラメータ代入
		this.request = new Request()
		{
			box_type = 2
		};
    }	
}

[System.Serializable]
public class MessageReceiveMultipleResponseJSON : IResponseJSON
{
	[System.Serializable]
	public class Response
	{
		public Receive_list[] receive_list;
		public int stone;
		public int drop;
		public Life life;
	}

	[System.Serializable]
	public class Receive_list
	{
		public string message_id;
		public int goods_id;
		public int goods_type_id;
		public int give_count;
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
    public MessageReceiveMultipleResponseJSON()
    {
    }
}
