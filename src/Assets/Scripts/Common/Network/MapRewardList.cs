/*
 * Asks for the rewards tied to one quest id and reads back two grade totals plus an array of
 * Reward entries. Each entry has the total it requires and an int received value. A static Debug
 * method parses fixed text shaped like that reply.
 */
using UnityEngine;

[System.Serializable]
public class MapRewardListRequestJSON : IRequestJSON
{
	[System.Serializable]
	public class Request
	{
		public int quest_id;
	}
	
	// リクエストデータ
	public Request request;
	
	// コンストラクタ
    public MapRewardListRequestJSON(int id)
    {
		// パラメータ代入
		this.request = new Request()
		{
			quest_id = id
		};
    }	
}

[System.Serializable]
public class MapRewardListResponseJSON : IResponseJSON
{	
	[System.Serializable]
	public class Response
	{
		public int total_of_current_clear_grade;
		public int total_of_clear_grade;
		public Reward[] reward;
	}

	[System.Serializable]
	public class Reward
	{
		public int id;
		public int requisite_total_of_clear_grade;
		public int goods_id;
		public int give_count;
		public int goods_type_id;
		public int received;
	}
	
	// レスポンスデータ
	public Response response;
	
	// コンストラクタ
    public MapRewardListResponseJSON()
    {
    }
	
	// デバッグデータ
	public static MapRewardListResponseJSON Debug()
	{
		// In this text total_of_current_clear_grade is 30 and total_of_clear_grade is 45. The
		// three rewards require 45, 30 and 10, have received set to 1, 0 and 0, and are listed
		// from the highest requirement down.
		return JsonUtility.FromJson<MapRewardListResponseJSON>(
			"\n\t\t{\n\t\t\t\"response\": {\n" +
			"       \t\t\t\t \"total_of_current_clear_grade\": 30,\n" +
			"       \t\t\t\t \"total_of_clear_grade\": 45,\n" +
			"      \t\t\t\"reward\": [\n" +
			"           \t\t{\t\"id\": 1, \"requisite_total_of_clear_grade\": 45, \"goods_id\": 1, \"give_count\": 2, \"goods_type_id\": 1, \"received\": 1\t},\n" +
			"           \t\t{\t\"id\": 2, \"requisite_total_of_clear_grade\": 30, \"goods_id\": 1, \"give_count\": 2, \"goods_type_id\": 1, \"received\": 0\t},\n" +
			"            \t{\t\"id\": 3, \"requisite_total_of_clear_grade\": 10, \"goods_id\": 1, \"give_count\": 2, \"goods_type_id\": 1, \"received\": 0\t}\n" +
			"       \t\t \t]\n    \t\t}\n\t\t}\n\t");
	}
}
