/*
 * Holds the reply for a single quest's details, parsed from JSON by field name. Unlike the list
 * reply, response is one quest object rather than an array, and it adds parent_total. The nested
 * status, reward, condition, scenario and puzzle types repeat the list reply's shapes but are
 * separate types. Values therefore cannot be assigned between the two replies without copying
 * field by field. Debug returns an instance parsed from an embedded literal.
 */
using System;
using UnityEngine;

[Serializable]
public class QuestDetailResponseJSON : IResponseJSON
{
	[Serializable]
	public class Response{
		public int id;
		public int quest_id;
		public int tutorial_id;
		public string title;
		public string description;
		public int play_cost;
		public int continue_cost;
		public int parent_total;
		public StatusClearFlg status;
		public Reward[] reward;
		public Condition[] condition;
		public Scenario[] scenario;
		public PuzzleJson puzzle;
	}

	public Response response;

	/// <summary>
	/// デバッグ用
	/// </summary>
	/// <returns>The debug.</returns>
	public static QuestDetailResponseJSON Debug()
	{
		// Each call parses the literal afresh, so callers get an independent instance.
		return JsonUtility.FromJson<QuestDetailResponseJSON>(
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

	[Serializable]
	public class StatusClearFlg{
		public int star_count;
		public int hi_score;
		public int clear_flag;
	}

	[Serializable]
	public class Reward{
		public int id;
		public int goods_id;
		public int goods_type_id;
		public int give_count;
	}

	[Serializable]
	public class Condition{
		public int id;
		public int kind;
		public int priority;
		public int condition_id;
		public int condition_kind;
		public int condition_value;
		/// <summary>
		/// Rewards tied to this one condition, distinct from the quest-level reward array.
		/// </summary>
		public Reward[] reward;
		public ProgressStatus status;
		public ConditionMessage condition;
	}

	[Serializable]
	public class ProgressStatus{
		public int condition_value;
		public int clear_flag;
		public int cleared;
	}
	
	[Serializable]
	public class ConditionMessage{
		public string title;
		public string description;
	}

	/// <summary>
	///シナリオ用のメッセージ
	/// </summary>
	[Serializable]
	public class Scenario {
		public int priority;
		public string scenario;
		public int goods_id;
		public int goods_type;

		/// <summary>
		/// Marked Serializable so that JsonUtility fills the setting field from JSON; without the
		/// attribute, the nested object would not be read.
		/// </summary>
		[Serializable]
		public class Setting
		{
			public int goods_id;
			public int goods_type_id;
			public int effect_type;
			public int sound_id;
			public float x_position;
			public float y_position;
		};

		public Setting setting;
	}


	/// <summary>
	///パズルJSONファイルのURL
	/// </summary>
	[Serializable]
	public class PuzzleJson {
		
		[Serializable]
		public class Data{
			public string url;
		}

		/// <summary>
		/// The puzzle file address is read from puzzle.json.url.
		/// </summary>
		public Data json;
		
	}
}
