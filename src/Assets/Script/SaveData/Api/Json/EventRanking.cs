/*
 * Describes the JSON shape of an event-ranking response so that Unity's JsonUtility can fill it
 * field by field, and supplies canned responses for development. Response holds the caller's own
 * standing (MyRank), a page of other players' entries (Rank) and the reward brackets (Reward, each
 * with a Goods list). Debug picks a fixed JSON text by exact match on event id, offset and limit,
 * and parses it through the same path a server reply would take. Any combination it does not
 * recognise falls through to a response whose ranking_list is empty.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// JsonUtility only fills types marked [Serializable], so the wrapper and every nested class carry
/// the attribute.
/// </summary>
[Serializable]
public class EventRankingResponseJSON : IResponseJSON
{
	/// <summary>
	/// JsonUtility matches fields to JSON keys by exact name, so this must stay "response" and the
	/// nested fields must keep their snake_case names.
	/// </summary>
	public Response response;

	// 開発用仮レスポンス
	public static EventRankingResponseJSON Debug (int eventId, int offset, int limit)
	{
		// Event 1 is answered only for a limit of 10 at offsets 0 and 10, and both pages have
		// identical content. A call such as Debug(1, 20, 10) matches no branch and gets the empty
		// list at the end.
		if (eventId == 1 && offset == 0 && limit == 10) {
			// Entries in this sample are not sorted by rank. The first one has no remaining_time
			// key, so JsonUtility leaves that field at its default of 0.
			return JsonUtility.FromJson<EventRankingResponseJSON>(@"
			{
				""response"" : {
					""my_ranking"" : [{""rank"" : 1, ""score"" : 11, ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"", ""name"" : ""あいうえおかきく""}],
					""ranking_list"" : [
						{""rank"" : 10, ""score"" : 22,""user_id"" : ""1010"", ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"",  ""name"" : ""ドギー""},
						{""rank"" : 2, ""score"" : 443, ""user_id"" : ""1012"", ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"", ""name"" : ""マスター"", ""remaining_time"" : 0},
						{""rank"" : 4, ""score"" : 63,""user_id"" : ""1014"", ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"", ""name"" : ""ドギー"", ""remaining_time"" : 1},
						{""rank"" : 3, ""score"" : 63,""user_id"" : ""1014"", ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"", ""name"" : ""とど松"", ""remaining_time"" : 1},
						{""rank"" : 6, ""score"" : 63,""user_id"" : ""1014"", ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"", ""name"" : ""いち松"", ""remaining_time"" : 1},
						{""rank"" : 7, ""score"" : 63,""user_id"" : ""1014"", ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"", ""name"" : ""十四松"", ""remaining_time"" : 1},
						{""rank"" : 8, ""score"" : 63,""user_id"" : ""1014"", ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"", ""name"" : ""おそ松"", ""remaining_time"" : 1},
						{""rank"" : 109, ""score"" : 63,""user_id"" : ""1014"", ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"", ""name"" : ""犬"", ""remaining_time"" : 1},
						{""rank"" : 1000, ""score"" : 999999999,""user_id"" : ""1014"", ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"", ""name"" : ""まるた"", ""remaining_time"" : 1},
						{""rank"" : 900, ""score"" : 63,""user_id"" : ""1014"", ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"", ""name"" : ""どぎ"", ""remaining_time"" : 1}
					],
					""reward_list"" : [
						{""from"" : 1, ""to"" : 1, 
							""goods_list"" : [
								{""goods_id"" : 1, ""goods_type_id"" : 3, ""give_count"" : 1},
								{""goods_id"" : 1, ""goods_type_id"" :11, ""give_count"" : 1000},
								{""goods_id"" : 1, ""goods_type_id"" : 2, ""give_count"" : 1}
							]
						},
						{""from"" : 2, ""to"" : 10, 
							""goods_list"" : [
								{""goods_id"" : 1, ""goods_type_id"" : 1, ""give_count"" : 1},
								{""goods_id"" : 1, ""goods_type_id"" :11, ""give_count"" : 10000},
								{""goods_id"" : 1, ""goods_type_id"" : 2, ""give_count"" : 50}
							]
						}
					]
				}
			}
		");
		}
		// This is the second page for event 1, reached with offset 10. Its text is a copy of the
		// first page.
		if (eventId == 1 && offset == 10 && limit == 10) {
			return JsonUtility.FromJson<EventRankingResponseJSON>(@"
			{
				""response"" : {
					""my_ranking"" : [{""rank"" : 1, ""score"" : 11, ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"", ""name"" : ""あいうえおかきく""}],
					""ranking_list"" : [
						{""rank"" : 10, ""score"" : 22,""user_id"" : ""1010"", ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"",  ""name"" : ""ドギー""},
						{""rank"" : 2, ""score"" : 443, ""user_id"" : ""1012"", ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"", ""name"" : ""マスター"", ""remaining_time"" : 0},
						{""rank"" : 4, ""score"" : 63,""user_id"" : ""1014"", ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"", ""name"" : ""ドギー"", ""remaining_time"" : 1},
						{""rank"" : 3, ""score"" : 63,""user_id"" : ""1014"", ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"", ""name"" : ""とど松"", ""remaining_time"" : 1},
						{""rank"" : 6, ""score"" : 63,""user_id"" : ""1014"", ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"", ""name"" : ""いち松"", ""remaining_time"" : 1},
						{""rank"" : 7, ""score"" : 63,""user_id"" : ""1014"", ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"", ""name"" : ""十四松"", ""remaining_time"" : 1},
						{""rank"" : 8, ""score"" : 63,""user_id"" : ""1014"", ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"", ""name"" : ""おそ松"", ""remaining_time"" : 1},
						{""rank"" : 109, ""score"" : 63,""user_id"" : ""1014"", ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"", ""name"" : ""犬"", ""remaining_time"" : 1},
						{""rank"" : 1000, ""score"" : 999999999,""user_id"" : ""1014"", ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"", ""name"" : ""まるた"", ""remaining_time"" : 1},
						{""rank"" : 900, ""score"" : 63,""user_id"" : ""1014"", ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"", ""name"" : ""どぎ"", ""remaining_time"" : 1}
					],
					""reward_list"" : [
						{""from"" : 1, ""to"" : 1, 
							""goods_list"" : [
								{""goods_id"" : 1, ""goods_type_id"" : 3, ""give_count"" : 1},
								{""goods_id"" : 1, ""goods_type_id"" :11, ""give_count"" : 1000},
								{""goods_id"" : 1, ""goods_type_id"" : 2, ""give_count"" : 1}
							]
						},
						{""from"" : 2, ""to"" : 10, 
							""goods_list"" : [
								{""goods_id"" : 1, ""goods_type_id"" : 1, ""give_count"" : 1},
								{""goods_id"" : 1, ""goods_type_id"" :11, ""give_count"" : 10000},
								{""goods_id"" : 1, ""goods_type_id"" : 2, ""give_count"" : 50}
							]
						}
					]
				}
			}
		");
		}
		// Event 3 returns a single ranking entry, which gives a list much shorter than the
		// requested limit.
		if (eventId == 3 && offset == 0 && limit == 10) {
			// Compared with event 1, this sample changes only my_ranking and the single list
			// entry; the reward brackets are the same.
			return JsonUtility.FromJson<EventRankingResponseJSON>(@"
			{
				""response"" : {
					""my_ranking"" : [{""rank"" : 999, ""score"" : 8897047000, ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"", ""name"" : ""あいうえおかきくけこ""}],
					""ranking_list"" : [
						{""rank"" : 10, ""score"" : 22,""user_id"" : ""1010"", ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"",  ""name"" : ""あいうえおかきくけこ""}
					],
					""reward_list"" : [
						{""from"" : 1, ""to"" : 1, 
							""goods_list"" : [
								{""goods_id"" : 1, ""goods_type_id"" : 3, ""give_count"" : 1},
								{""goods_id"" : 1, ""goods_type_id"" :11, ""give_count"" : 1000},
								{""goods_id"" : 1, ""goods_type_id"" : 2, ""give_count"" : 1}
							]
						},
						{""from"" : 2, ""to"" : 10, 
							""goods_list"" : [
								{""goods_id"" : 1, ""goods_type_id"" : 1, ""give_count"" : 1},
								{""goods_id"" : 1, ""goods_type_id"" :11, ""give_count"" : 10000},
								{""goods_id"" : 1, ""goods_type_id"" : 2, ""give_count"" : 50}
							]
						}
					]
				}
			}
		");
		}
		// This is the fallback for every other argument set. The empty ranking_list array parses
		// to a zero-length Rank[], while my_ranking and reward_list are still filled.
		return JsonUtility.FromJson<EventRankingResponseJSON>(@"
			{
				""response"" : {
					""my_ranking"" : [{""rank"" : 1, ""score"" : 11, ""thumbnail_url"" : ""http://i2.kym-cdn.com/entries/icons/facebook/000/013/564/aP2dv.jpg"", ""name"" : ""あいうえおかきく""}],
					""ranking_list"" : [],
					""reward_list"" : [
						{""from"" : 1, ""to"" : 1, 
							""goods_list"" : [
								{""goods_id"" : 1, ""goods_type_id"" : 3, ""give_count"" : 1},
								{""goods_id"" : 1, ""goods_type_id"" :11, ""give_count"" : 1000},
								{""goods_id"" : 1, ""goods_type_id"" : 2, ""give_count"" : 1}
							]
						},
						{""from"" : 2, ""to"" : 10, 
							""goods_list"" : [
								{""goods_id"" : 1, ""goods_type_id"" : 1, ""give_count"" : 1},
								{""goods_id"" : 1, ""goods_type_id"" :11, ""give_count"" : 10000},
								{""goods_id"" : 1, ""goods_type_id"" : 2, ""give_count"" : 50}
							]
						}
					]
				}
			}
		");
	}

	/// <summary>
	/// Mirrors the object under the "response" key.
	/// </summary>
	[Serializable]
	public class Response
	{
		/// <summary>
		/// This is an array in the JSON, but every sample holds exactly one entry for the caller.
		/// </summary>
		public MyRank[] my_ranking;
		/// <summary>
		/// Holds one page of entries in the order the JSON lists them. Debug does not sort them by
		/// rank.
		/// </summary>
		public Rank[] ranking_list;
		/// <summary>
		/// Holds the reward brackets. In every sample they are two: ranks 1 to 1 and ranks 2 to 10.
		/// </summary>
		public Reward[] reward_list;
    }
    
	/// <summary>
	/// Has the same fields as Rank except user_id and remaining_time, which the caller's own entry
	/// does not carry.
	/// </summary>
	[Serializable]
	public class MyRank
    {
        public int rank;
		public int score;
		public string thumbnail_url;
        public string name;
    }

	/// <summary>
	/// Implements IModalScrollViewData, so ranking entries can be passed wherever that interface is
	/// expected.
	/// </summary>
	[Serializable]
	public class Rank : IModalScrollViewData
    {
		public int rank;
		public int score;
		public int user_id;
		public string thumbnail_url;
		public string name;
		/// <summary>
		/// This is 0 when the key is absent from the JSON.
		/// </summary>
		public int remaining_time;
	}

	/// <summary>
	/// Links a rank range, given by from and to, to the goods granted for it.
	/// </summary>
	[Serializable]
	public class Reward
	{
		public int from;
        public int to;
        public Goods[] goods_list;
    }
    
    /// <summary>
    /// Each entry pairs a goods id and type with a quantity in give_count. In the samples the same
    /// goods_id appears with different goods_type_id values, so the two fields are read together.
    /// </summary>
    [Serializable]
    public class Goods
    {
		public int goods_id;
		public int goods_type_id;
        public int give_count;
    }
}
