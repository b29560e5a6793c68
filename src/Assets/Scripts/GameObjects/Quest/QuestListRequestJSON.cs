/*
 * Builds the request body for a page of quests. The constructor fills the request block with the
 * quest id and the paging values, and sets options to ask for rewards and conditions but not
 * scenarios.
 */
using System;
using UnityEngine;

/// <summary>
/// クエスト一覧を取得する
/// </summary>
[Serializable]
public class QuestListRequestJSON : IRequestJSON
{
	[Serializable]
	public class Request
	{

		public int quest_id; 
		public int limit; 
		public int offset; 
	}

	public Request request;

	[Serializable]
	public class OptionList
	{
		public bool with_mst_quest_reward;
		public bool with_mst_quest_condition;
		public bool with_mst_quest_scenario;
	}
	public OptionList options;

	/// <summary>
	/// idをリクエストする
	/// </summary>
	public QuestListRequestJSON( int id, int limit, int offset ) : base()
	{
		// Constructor arguments come in the order id, limit, offset.
		this.request = new Request()
		{
			quest_id = id,
			limit = limit,
			offset = offset
		};
		this.options = new OptionList()
		{
			with_mst_quest_reward = true,
			with_mst_quest_condition = true,
			with_mst_quest_scenario = false
		};
	}
}
