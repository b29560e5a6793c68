/*
 * Requests one quest by id and sends an options block beside the request. The constructor always
 * sets the reward, condition and parent total flags to true and the scenario flag to false. Any
 * other settings need the public fields changed after construction.
 */
using UnityEngine;

[System.Serializable]
public class QuestDetailRequestJSON : IRequestJSON
{
	[System.Serializable]
	public class Request
	{
		public int quest_id;
	}
	
	[System.Serializable]
	public class OptionList
	{
		public bool with_mst_quest_reward;
		public bool with_mst_quest_condition;
		public bool with_mst_quest_scenario;
		public bool with_parent_mst_quest_total;
	}

	// リクエストデータ
	public Request request;
	
	// オプション
	public OptionList options;

	// コンストラクタ
    public QuestDetailRequestJSON(int id)
    {
		// パラメータ代入
		this.request = new Request()
		{
			quest_id = id
		};

		// オプション代入
		this.options = new OptionList()
		{
			with_mst_quest_reward						= true,
			with_mst_quest_condition					= true,
			with_mst_quest_scenario						= false,
			with_parent_mst_quest_total					= true
		};
    }	
}
