// Stand-in for the game's server (not the real server): the reward ads (api/ad/...), their daily limits and rewards, from data/ads.json.
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		private int AdViewsToday(User user, int id)
		{
			int count;
			return user.adViewsToday.TryGetValue(id, out count) ? count : 0;
		}

		// ad/status: every ad with its daily limit and the user's views today.
		private object AdStatus(ApiRequest request)
		{
			User user = FindUser(request);
			SyncDay(user);
			return new {
				ads = AdData.OrderBy(a => a.priority).Select(a => new {
					id = a.id,
					name = a.name,
					percent = a.percent,
					priority = a.priority,
					limit_count = a.limit_count,
					today_count = AdViewsToday(user, a.id)
				}).ToArray()
			};
		}

		// ad/reward(id, is_direct): a view counted (refused past the daily limit); its reward given at once (is_direct 1) or put in the present box (0).
		private object AdReward(ApiRequest request)
		{
			User user = FindUser(request);
			SyncDay(user);
			int id = ApiRequest.Int(request.Request, "id");
			AdData ad = AdData.FirstOrDefault(a => a.id == id);
			if (ad == null) {
				throw new ApiError(404, "ad not found");
			}
			if (ad.limit_count > 0 && AdViewsToday(user, id) >= ad.limit_count) {
				throw new ApiError(403, "視聴回数が残っていません");
			}
			user.adViewsToday[id] = AdViewsToday(user, id) + 1;
			if (ApiRequest.Int(request.Request, "is_direct") == 1) {
				Give(user, ad.reward);
			} else {
				foreach (GoodsData g in ad.reward) {
					user.presents.Add(new Message { goods_type_id = g.goods_type_id, goods_id = g.goods_id, give_count = g.give_count });
				}
			}
			return new {
				reward_item_list = ad.reward.Select(g => new { goods_id = g.goods_id, goods_type_id = g.goods_type_id, give_count = g.give_count }).ToArray()
			};
		}
	}
}
