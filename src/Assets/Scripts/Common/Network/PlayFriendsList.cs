/*
 * Requests a page of friends by type, offset and limit, and reads back a bare top-level array of
 * Response rows. A static Debug method parses fixed text shaped like that reply. Each row
 * implements IModalScrollViewData and has the same fields as ListRequestResponseJSON.Response, yet
 * the two are separate types. Because JsonUtility matches keys to field names, a row missing a key
 * keeps that field's default.
 */
using UnityEngine;

[System.Serializable]
public class PlayFriendsListRequestJSON : IRequestJSON
{
	[System.Serializable]
	public class Request
	{
		public int type;
		/// <summary>
		/// The constructor defaults offset to 0 and limit to 10, so new
		/// PlayFriendsListRequestJSON(1) asks for type 1 with offset 0 and limit 10. The next page
		/// needs offset 10 passed explicitly.
		/// </summary>
		public int offset;
		public int limit;
	}
	
	// リクエストデータ
	public Request request;
	
	// コンストラクタ
    public PlayFriendsListRequestJSON(int _type, int _offset = 0, int _limit = 10)
    {
		// パラメータ代入
		this.request = new Request()
		{
			type	= _type,
			offset = _offset,
			limit = _limit
		};
    }	
}

[System.Serializable]
public class PlayFriendsListResponseJSON : IResponseJSON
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
    public PlayFriendsListResponseJSON()
    {
    }
	
	// デバッグデータ
	public static PlayFriendsListResponseJSON Debug()
	{
		// Debug takes no arguments and always parses the same text of twelve rows. The rows
		// alternate between user_id 11 with remaining_time 0 and clear_stage_no 1, and user_id 101
		// with remaining_time 1 and clear_stage_no 5. Each of the two users therefore appears six
		// times, and the list holds duplicates.
		return JsonUtility.FromJson<PlayFriendsListResponseJSON>(
			"\n\t{\n\t\t\"response\" : [\n" +
			"\t\t\t{\"user_id\" : 11, \"name\" : \"あいうえお\", \"thumbnail_url\" : \"http://www.ca4la.com/special/hello_kitty/img/Ph_KittyBase.png\", \"remaining_time\" : 0, \"clear_stage_no\" : 1},\n" +
			"\t\t\t{\"user_id\" : 101, \"name\" : \"かきくけこ\", \"thumbnail_url\" : \"http://www.ca4la.com/special/hello_kitty/img/Ph_KittyBase.png\", \"remaining_time\" : 1, \"clear_stage_no\" : 5},\n" +
			"\t\t\t{\"user_id\" : 11, \"name\" : \"あいうえお\", \"thumbnail_url\" : \"http://www.ca4la.com/special/hello_kitty/img/Ph_KittyBase.png\", \"remaining_time\" : 0, \"clear_stage_no\" : 1},\n" +
			"\t\t\t{\"user_id\" : 101, \"name\" : \"かきくけこ\", \"thumbnail_url\" : \"http://www.ca4la.com/special/hello_kitty/img/Ph_KittyBase.png\", \"remaining_time\" : 1, \"clear_stage_no\" : 5},\n" +
			"\t\t\t{\"user_id\" : 11, \"name\" : \"あいうえお\", \"thumbnail_url\" : \"http://www.ca4la.com/special/hello_kitty/img/Ph_KittyBase.png\", \"remaining_time\" : 0, \"clear_stage_no\" : 1},\n" +
			"\t\t\t{\"user_id\" : 101, \"name\" : \"かきくけこ\", \"thumbnail_url\" : \"http://www.ca4la.com/special/hello_kitty/img/Ph_KittyBase.png\", \"remaining_time\" : 1, \"clear_stage_no\" : 5},\n" +
			"\t\t\t{\"user_id\" : 11, \"name\" : \"あいうえお\", \"thumbnail_url\" : \"http://www.ca4la.com/special/hello_kitty/img/Ph_KittyBase.png\", \"remaining_time\" : 0, \"clear_stage_no\" : 1},\n" +
			"\t\t\t{\"user_id\" : 101, \"name\" : \"かきくけこ\", \"thumbnail_url\" : \"http://www.ca4la.com/special/hello_kitty/img/Ph_KittyBase.png\", \"remaining_time\" : 1, \"clear_stage_no\" : 5},\n" +
			"\t\t\t{\"user_id\" : 11, \"name\" : \"あいうえお\", \"thumbnail_url\" : \"http://www.ca4la.com/special/hello_kitty/img/Ph_KittyBase.png\", \"remaining_time\" : 0, \"clear_stage_no\" : 1},\n" +
			"\t\t\t{\"user_id\" : 101, \"name\" : \"かきくけこ\", \"thumbnail_url\" : \"http://www.ca4la.com/special/hello_kitty/img/Ph_KittyBase.png\", \"remaining_time\" : 1, \"clear_stage_no\" : 5},\n" +
			"\t\t\t{\"user_id\" : 11, \"name\" : \"あいうえお\", \"thumbnail_url\" : \"http://www.ca4la.com/special/hello_kitty/img/Ph_KittyBase.png\", \"remaining_time\" : 0, \"clear_stage_no\" : 1},\n" +
			"\t\t\t{\"user_id\" : 101, \"name\" : \"かきくけこ\", \"thumbnail_url\" : \"http://www.ca4la.com/special/hello_kitty/img/Ph_KittyBase.png\", \"remaining_time\" : 1, \"clear_stage_no\" : 5}\n" +
			"\t\t]\n\t}\n\t\t");
	}
}
