// Stand-in for the game's server (not the real server): the gacha (api/gacha/...), gachas and their prize tables from
// data/gachas.json, and the SNS share incentive (api/snsincentive/...) from the same file.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		private readonly Random lottery = new Random();

		// A draw's count key: the user's free draws of a gacha on a day.
		private string FreeDrawKey(GachaData gacha)
		{
			return Now().LocalDateTime.ToString("yyyy-MM-dd") + "/" + gacha.id;
		}

		private int FreeDrawsToday(User user, GachaData gacha)
		{
			int count;
			return user.gachaFreeDraws.TryGetValue(FreeDrawKey(gacha), out count) ? count : 0;
		}

		// The gachas open now (display_type 0: all).
		private IEnumerable<GachaData> OpenGachas(int displayType)
		{
			DateTime now = Now().LocalDateTime;
			DateTime start, end;
			return GachaData.gachas
				.Where(g => (displayType == 0 || g.display_type == displayType)
					&& (!TryTime(g.start_at, out start) || start <= now) && (!TryTime(g.end_at, out end) || now <= end));
		}

		// Whether an open gacha still has a free draw for the user today (user/get's is_free_gacha).
		private bool HasFreeDraw(User user)
		{
			return OpenGachas(0).Any(g => FreeDrawsToday(user, g) < g.free_count);
		}

		// gacha/list(platform, display_type): the gachas open now (display_type 0: all), with the user's free draws today.
		private object GachaList(ApiRequest request)
		{
			User user = FindUser(request);
			return OpenGachas(ApiRequest.Int(request.Request, "display_type"))
				.Select(g => new {
					id = g.id,
					start_at = g.start_at,
					end_at = g.end_at,
					platform = "all",
					display_type = g.display_type,
					title = g.title,
					execute_count = g.execute_count,
					display_count = g.execute_count,
					price = g.price,
					price_type = g.price_type,
					free_count = g.free_count,
					current_free_count = FreeDrawsToday(user, g)
				}).ToArray();
		}

		// gacha/lottery(gacha_id): execute_count prizes drawn by their percent; a free draw left today costs nothing,
		// else the price is taken from stones (price_type 3) or drops (2), and too little is refused.
		private object GachaLottery(ApiRequest request)
		{
			User user = FindUser(request);
			int id = ApiRequest.Int(request.Request, "gacha_id");
			GachaData gacha = GachaData.gachas.FirstOrDefault(g => g.id == id);
			if (gacha == null) {
				throw new ApiError(404, "gacha not found");
			}
			if (FreeDrawsToday(user, gacha) < gacha.free_count) {
				user.gachaFreeDraws[FreeDrawKey(gacha)] = FreeDrawsToday(user, gacha) + 1;
			} else if (gacha.price_type == GoodsStone && user.stone >= gacha.price) {
				user.stone -= gacha.price;
			} else if (gacha.price_type == GoodsDrop && user.drop >= gacha.price) {
				user.drop -= gacha.price;
			} else {
				throw new ApiError(402, "足りません");
			}
			var prizes = new List<object>();
			for (int i = 0; i < gacha.execute_count; i++) {
				int roll = lottery.Next(gacha.prizes.Sum(p => p.percent));
				GachaPrizeData prize = gacha.prizes.First(p => (roll -= p.percent) < 0);
				bool isNew = user.GoodsCount(prize.goods_type_id, prize.goods_id) == 0;
				Give(user, prize.goods_type_id, prize.goods_id, prize.give_count);
				prizes.Add(new {
					id = prize.id,
					gacha_id = gacha.id,
					user_id = user.id,
					rare_id = prize.rare_id,
					goods_id = prize.goods_id,
					goods_type_id = prize.goods_type_id,
					give_count = prize.give_count,
					percent = prize.percent,
					new_flag = isNew ? 1 : 0,
					price = gacha.price,
					price_type = gacha.price_type
				});
			}
			return new {
				prize_goods = prizes,
				user = WalletAnswer(user)
			};
		}

		// snsincentive/detail: the share incentive and how many times it can still be had.
		private object SnsIncentiveDetail(ApiRequest request)
		{
			User user = FindUser(request);
			GoodsData incentive = GachaData.sns_incentive;
			return new {
				goods_id = incentive.goods_id,
				goods_type_id = incentive.goods_type_id,
				give_count = incentive.give_count,
				rest_count = Math.Max(0, GachaData.sns_incentive_limit - user.snsIncentives)
			};
		}

		// snsincentive/execute: the share incentive given; refused once none is left.
		private object SnsIncentiveExecute(ApiRequest request)
		{
			User user = FindUser(request);
			if (user.snsIncentives >= GachaData.sns_incentive_limit) {
				throw new ApiError(403, "残り回数がありません。");
			}
			user.snsIncentives++;
			GoodsData incentive = GachaData.sns_incentive;
			Give(user, incentive.goods_type_id, incentive.goods_id, incentive.give_count);
			Dictionary<string, object> answer = UserFields(user);
			answer["user_id"] = user.id.ToString();
			return answer;
		}
	}

	// data/gachas.json: the gachas with their prize tables, and the SNS share incentive.
	public class GachaFile
	{
		public List<GachaData> gachas = new List<GachaData>();
		public GoodsData sns_incentive = new GoodsData();
		public int sns_incentive_limit;
	}

	public class GachaData
	{
		public int id;
		public int display_type;
		public string title = "";
		public string start_at;
		public string end_at;
		public int execute_count = 1;
		public int price;
		public int price_type = 3;
		public int free_count;
		public List<GachaPrizeData> prizes = new List<GachaPrizeData>();
	}

	public class GachaPrizeData
	{
		public int id;
		public int goods_type_id;
		public int goods_id;
		public int give_count = 1;
		public int rare_id;
		public int percent;
	}
}
