/*
 * Defines the request and reply for a list call whose request has no parameters, with a static
 * Debug method that parses fixed text. The reply is a bare array of Response rows at the top level
 * rather than an object wrapping a list. Each row implements IModalScrollViewData.
 */
using UnityEngine;

[System.Serializable]
public class ListRequestRequestJSON : IRequestJSON
{
	// リクエストデータ
	public Request request;
	
	// コンストラクタ
    public ListRequestRequestJSON()
    {
		// パラメータ代入
		this.request = new Request()
		{
 		};
    }	
	
	/// <summary>
	/// Request declares no fields, so the constructor's empty initializer leaves nothing to set.
	/// </summary>
	[System.Serializable] public class Request
	{
	}
}

[System.Serializable]
public class ListRequestResponseJSON : IResponseJSON
{
	[System.Serializable]
	public class Response : IModalScrollViewData
	{
		public string 	user_id;
		public string	thumbnail_url;
		public string	name;
		public int 		remaining_time;
		public int 		clear_stage_no;
	}

	// レスポンスデータ
	public Response[] response;
	
	// コンストラクタ
    public ListRequestResponseJSON()
    {
    }
	
	// デバッグデータ
	public static ListRequestResponseJSON Debug()
	{
		return JsonUtility.FromJson<ListRequestResponseJSON>(
			"\n{\n\"response\" : [\n" +
			"{\"user_id\" : 11, \"name\" : \"あいうえお\", \"thumbnail_url\" : \"http://www.ca4la.com/special/hello_kitty/img/Ph_KittyBase.png\", \"clear_stage_no\" : 1},\n" +
			"{\"user_id\" : 101, \"name\" : \"かきくけこ\", \"thumbnail_url\" : \"http://www.ca4la.com/special/hello_kitty/img/Ph_KittyBase.png\", \"clear_stage_no\" : 5}\n" +
			"]\n}\n\t\t");
	}
}
