/*
 * Holds a quest-list reply parsed from JSON. Its response carries a total and an array of Result
 * entries. Each entry nests its clear status, rewards, conditions with their own progress and
 * message, scenario lines, and the address of a puzzle JSON file. JsonUtility matches fields to
 * JSON keys by name, so renaming any field changes what is read. Debug builds a sample instance
 * from an embedded literal, without any server call.
 */
using System;
using UnityEngine;

[Serializable]
public class QuestListResponseJSON : IResponseJSON
{
	[Serializable]
	public class Response{
		public int total;
		public Result[] results;
	}

	[Serializable]
	public class Result{
		public int id;
		public int quest_id;
		public int tutorial_id;
		public string title;
		public string description;
		public int play_cost;
		public int continue_cost;
		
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
	public static QuestListResponseJSON Debug()
	{
		// Parses a fixed literal on every call, so each caller gets a new instance it may change.
		// Keys absent from the literal read as 0; for example, total and tutorial_id come back as
		// 0.
		return JsonUtility.FromJson<QuestListResponseJSON>(
			@"
			{
				""response"" : {
					""results"" : 
					[
						{""id"" : 1, ""quest_id"" : 1, ""title"" : ""タイトル"", ""description"" : ""ステージ詳細"", ""play_cost"" : 50, ""continue_cost"" : 50, ""status"" : {""clear_flag"" : 1}, 
						""reward"" : [{""id"" : 8, ""goods_id"" : 2, ""goods_type_id"" : 2, ""give_count"" : 2}],
						""condition"" : [{""id"" : 23, ""kind"" : 0, ""priority"" : 4, ""condition_id"" : 2, ""condition_kind"" : 0, ""condition_value"" : 10, 
							""status"" : {""condition_value"" : 2, ""clear_flag"" : 0, ""cleared"" : 1},
							""condition"" : {""title"" : ""透明のブロックを消してね"" }
						}],
					""puzzle"" : {""json"" : {""url"" : ""https://static.puzzle-assets.example/dev/quest/puzzle_2.json""}}
					}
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
		/// A condition can carry its own reward list, separate from the quest-level reward array.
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
		/// The file address sits one level down, under puzzle.json.url, mirroring the JSON nesting.
		/// </summary>
		public Data json;
		
	}
}
