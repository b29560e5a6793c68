/*
 * Holds a ranking reply. my_ranking describes the current user's place, and ranking_list holds the
 * entries to show. Each Rank also implements IModalScrollViewData, so ranking entries can be
 * passed wherever that interface is expected. Debug and Debug2 return sample data parsed from
 * embedded literals, so the ranking screen can run without a server call.
 */
using System;
using UnityEngine;

[Serializable]
public class RankingListResponseJSON : IResponseJSON
{
	[Serializable]
	public class Response{
		/// <summary>
		/// MyRank has no user_id or remaining_time, unlike Rank, so the two types cannot stand in
		/// for each other.
		/// </summary>
		public MyRank my_ranking;
		public Rank[] ranking_list;

	}

	[Serializable]
	public class MyRank{
		public string name ; 
		public string thumbnail_url ;
		public int rank;
		public int number;
	}


	[Serializable]
	public class Rank : IModalScrollViewData {
		public int rank;
		public int number;
		/// <summary>
		/// user_id is a string here, while the thumbnail list reply reads its user_id as an int.
		/// </summary>
		public string user_id;
		public string thumbnail_url;
		public string name ; 
		public int remaining_time;
	}

	public Response response;

	/// <summary>
	/// デバッグ用
	/// </summary>
	/// <returns>The debug.</returns>
	public static RankingListResponseJSON Debug()
	{
		// List entries keep the order of the literal, ranks 10, 2, 4, so they are not sorted by
		// rank. Each call returns a new instance.
		return JsonUtility.FromJson<RankingListResponseJSON>(
			@"
			{
				""response"" : {
					""my_ranking"" : {""rank"" : 1, ""number"" : 11, ""name"" : ""あいうえお"", ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg""},
					""ranking_list"" : [
						{""rank"" : 10, ""number"" : 22,""user_id"" : ""1010"", ""name"" : ""ドギー"", ""remaining_time"" : 0, ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg""},
						{""rank"" : 2, ""number"" : 443, ""user_id"" : ""1012"", ""name"" : ""マスター"", ""remaining_time"" : 1, ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg""},
						{""rank"" : 4, ""number"" : 63,""user_id"" : ""1014"", ""name"" : ""ドギー"", ""remaining_time"" : 1, ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg""}
					]
				}
			}
		");
	}

	/// <summary>
	/// デバッグ用
	/// </summary>
	/// <returns>The debug.</returns>
	public static RankingListResponseJSON Debug2()
	{
		// Sample with the user's own rank at 10 and a list of ranks 1 to 4. Their number values
		// halve each step, 200, 100, 50, 25, and the last two entries share user_id 1014.
		return JsonUtility.FromJson<RankingListResponseJSON>(
			@"
			{
				""response"" : {
					""my_ranking"" : {""rank"" : 10, ""number"" : 10, ""name"" : ""あいうえお"", ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg""},
					""ranking_list"" : [
						{""rank"" : 1, ""number"" : 200,""user_id"" : ""1010"", ""name"" : ""ドギー1"", ""remaining_time"" : 0, ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg""},
						{""rank"" : 2, ""number"" : 100, ""user_id"" : ""1012"", ""name"" : ""マスター2"", ""remaining_time"" : 1, ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg""},
						{""rank"" : 3, ""number"" : 50,""user_id"" : ""1014"", ""name"" : ""ドギー3"", ""remaining_time"" : 1, ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg""},
						{""rank"" : 4, ""number"" : 25,""user_id"" : ""1014"", ""name"" : ""ドギー4"", ""remaining_time"" : 1, ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg""}
					]
				}
			}
		");
	}
}
