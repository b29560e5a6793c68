/*
 * Sends one login bonus id and reads back an array of Response records, each naming a goods id, a
 * goods type id and a count. The id passed to the request constructor is stored unchanged, and the
 * response class relies on the implicit parameterless constructor.
 */
using UnityEngine;

[System.Serializable]
public class LoginBonusReceiveRequestJSON : IRequestJSON
{
	// リクエストデータ
	public Request request;

	// コンストラクタ
    public LoginBonusReceiveRequestJSON(int id)
    {
		// パラメータ代入
		this.request = new Request()
		{
			login_bonus_id = id
		};
    }	
	
	[System.Serializable]
	public class Request
	{
		public int login_bonus_id;
	}
}

[System.Serializable]
public class LoginBonusReceiveResponseJSON : IResponseJSON
{
	[System.Serializable]
	public class Response
	{
		public int id;
		public int login_bonus_id;
		public int login_count;
		public int goods_id;
		public int goods_type_id;
		public int give_count;
	}
	
	// レスポンスデータ
	public Response[] response;
}
