// Stand-in for the game's server (not the real server): the map presents of an area (api/map/reward/...), earned by the stars collected in it.
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		// The stars the user holds in an area (best star count of each stage).
		private int AreaStars(User user, int areaId)
		{
			return Children(areaId).Sum(s => user.clears.ContainsKey(s.id) ? user.clears[s.id].star_count : 0);
		}

		// map/reward/list(quest_id = an area): its presents, which ones the user received, the stars held and the stars there are.
		private object MapRewardList(ApiRequest request)
		{
			User user = FindUser(request);
			int areaId = ApiRequest.Int(request.Request, "quest_id");
			QuestData area = FindQuest(areaId);
			if (area == null || !string.IsNullOrEmpty(area.puzzle)) {
				throw new ApiError(404, "area not found");
			}
			return new {
				total_of_current_clear_grade = AreaStars(user, areaId),
				total_of_clear_grade = 3 * Children(areaId).Count(s => !string.IsNullOrEmpty(s.puzzle)),
				reward = MapRewardData.Where(r => r.quest_id == areaId).OrderBy(r => r.requisite_total_of_clear_grade).Select(r => new {
					id = r.id,
					requisite_total_of_clear_grade = r.requisite_total_of_clear_grade,
					goods_id = r.goods_id,
					give_count = r.give_count,
					goods_type_id = r.goods_type_id,
					received = user.receivedMapRewards.Contains(r.id) ? 1 : 0
				}).ToArray()
			};
		}

		// map/reward/receive(reward_id): once, with enough stars in its area; the goods given.
		private object MapRewardReceive(ApiRequest request)
		{
			User user = FindUser(request);
			int id = ApiRequest.Int(request.Request, "reward_id");
			MapRewardData reward = MapRewardData.FirstOrDefault(r => r.id == id);
			if (reward == null) {
				throw new ApiError(404, "reward not found");
			}
			if (user.receivedMapRewards.Contains(id)) {
				throw new ApiError(409, "受け取り済みです");
			}
			if (AreaStars(user, reward.quest_id) < reward.requisite_total_of_clear_grade) {
				throw new ApiError(403, "星が足りません");
			}
			user.receivedMapRewards.Add(id);
			Give(user, reward.goods_type_id, reward.goods_id, reward.give_count);
			return new { user = WalletAnswer(user) };
		}
	}
}
