/*
 * Sends a quest id and an int array of items, storing the caller's Request object by reference,
 * and reads back a Response with no fields.
 */
using UnityEngine;

[System.Serializable]
public class PuzzlePlayRequestJSON : IRequestJSON
{
	[System.Serializable]
	public class Request
	{
		public int quest_id;
		public int[] items;
	}
	
	// リクエストデータ
	public Request request;
	
	// コンストラクタ
    public PuzzlePlayRequestJSON(Request request)
    {
		// パラメータ代入
		this.request = request;
    }	
}

[System.Serializable]
public class PuzzlePlayResponseJSON : IResponseJSON
{
	[System.Serializable]
	public class Response
	{
	}

	// レスポンスデータ
	public Response response;
	
	// コンストラクタ
    public PuzzlePlayResponseJSON()
    {
    }
}
