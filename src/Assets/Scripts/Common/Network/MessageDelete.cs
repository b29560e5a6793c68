/*
 * Sends one message id, passed through as given, and reads a reply whose Response class has no
 * fields, so JsonUtility keeps nothing from the reply body.
 */
using UnityEngine;

[System.Serializable]
public class MessageDeleteRequestJSON : IRequestJSON
{
	[System.Serializable]
	public class Request
	{
		public string message_id;
	}
	
	// リクエストデータ
	public Request request;
	
	// コンストラクタ
    public MessageDeleteRequestJSON(string _id)
    {
		// パラメータ代入
		this.request = new Request()
		{
			message_id = _id
		};
    }	
}

[System.Serializable]
public class MessageDeleteResponseJSON : IResponseJSON
{
	[System.Serializable]
	public class Response
	{
	}

	// レスポンスデータ
	public Response response;
	
	// コンストラクタ
    public MessageDeleteResponseJSON()
    {
    }
}
