/*
 * Request and response bodies for the ad reward call. The request carries a reward id and a direct
 * flag, and the response lists the granted goods with their counts.
 */
using System;

[Serializable]
public class AdRewardRequestJSON : IRequestJSON
{
	public Request request;
	/// <summary>
	/// isDirect is sent as an int: true becomes 1 and false becomes 0.
	/// </summary>
	public AdRewardRequestJSON(int _id,bool isDirect){ 
		request = new Request () {
			id = _id,
			is_direct = isDirect ? 1 : 0
		};
	}

	[Serializable]
	public class Request
	{
		public int id;     // 報酬ID
		public int is_direct;   // 直接受け取るか
	}
}

[Serializable]
public class AdRewardResponseJSON : IResponseJSON
{
	public Response response;

	[Serializable]
	public class Response
	{
		public RewardItem[] reward_item_list; 	// 報酬配列
	}

	[Serializable]
	public class RewardItem
	{
		public int goods_id;
		public int goods_type_id;
		public int give_count;
	}
}
