/*
 * Defines the body for drawing a gacha, which sends only the gacha id. It also defines the reply,
 * which lists the prizes won and the player's updated stone, drop and life totals.
 */
using System;

// ガチャ抽選
//////////////////////////////

[Serializable]
public class GachaLotteryRequestJSON : IRequestJSON
{
	public Request request;

	/// <summary>
	/// The id goes into gacha_id. This is the same value a GachaListResponseJSON entry carries as
	/// its id.
	/// </summary>
	public GachaLotteryRequestJSON (int id) {
		request = new Request () {
			gacha_id = id,
		};
	}

	[Serializable]
	public class Request
	{
		public int gacha_id;
	}
}

[Serializable]
public class GachaLotteryResponseJSON : IResponseJSON
{
	public Response response;

	[Serializable]
	public class Response
	{
		/// <summary>
		/// This is an array, so a draw that yields several prizes returns one PrizeGoods per prize.
		/// </summary>
		public PrizeGoods[] prize_goods;
		/// <summary>
		/// Gives the player's balances after the draw, so the caller can update its counters
		/// without another request.
		/// </summary>
		public User user;
	}

	[Serializable]
	public class PrizeGoods
	{
		public int unique_id;
		public int user_id;
		public int bonus;
		public int create_time;
		public string payment_type;
		public int price;
		public int price_type;
		public int item_id;
		public int item_type_id;
		public int amount;
		public int id;
		public int gacha_id;
		public int rare_id;
		public int goods_id;
		public int goods_type_id;
		public int give_count;
		public int percent;
		public int new_flag;
		public int coefficient;
		public int only_one;
	}

	[Serializable]
	public class User
	{
		public int stone;
		public int drop;
		public Life life;
	}

	[Serializable]
	public class Life
	{
		public int max_life;
		public int life;
		public int recovery_rest_time;
		public int recovery_time;
	}
}
