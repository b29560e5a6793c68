// Stand-in for the game's server (not the real server): the rankings of all its users (api/ranking/list) and of an event's
// stage (api/event/ranking, the rewards from data/events.json).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		public const int RankingPuzzle = 1;
		public const int RankingFollower = 2;

		// Users by a number, highest first; equal numbers share a rank.
		private static List<KeyValuePair<User, int>> Ranked(IEnumerable<User> users, Func<User, int> number)
		{
			return users.Select(u => new KeyValuePair<User, int>(u, number(u))).OrderByDescending(p => p.Value).ThenBy(p => p.Key.id).ToList();
		}

		private static int RankOf(List<KeyValuePair<User, int>> ranked, int number)
		{
			return 1 + ranked.Count(p => p.Value > number);
		}

		// ranking/list(type 1: stars of all stages, 2: followers; offset, limit): every user, and the user's own rank.
		private object RankingList(ApiRequest request)
		{
			User user = FindUser(request);
			Func<User, int> number;
			switch (ApiRequest.Int(request.Request, "type")) {
			case RankingPuzzle: number = u => u.clears.Values.Sum(c => c.star_count); break;
			case RankingFollower: number = u => Followers(u).Count(); break;
			case 3: number = u => u.likes.Count; break;
			default: throw new ApiError(400, "bad type");
			}
			var ranked = Ranked(Users.Values, number);
			return new {
				my_ranking = new { name = user.name, thumbnail_url = ThumbnailUrl(user), rank = RankOf(ranked, number(user)), number = number(user) },
				ranking_list = Page(ranked, request).Select(p => new {
					rank = RankOf(ranked, p.Value),
					number = p.Value,
					user_id = p.Key.id.ToString(),
					thumbnail_url = ThumbnailUrl(p.Key),
					name = p.Key.name,
					remaining_time = SendWait(user.heartSentAt, p.Key.id)
				}).ToArray()
			};
		}

		// event/ranking(event_id, offset, limit): the users who played the event's stage, by their best score; the rewards by rank.
		private object EventRanking(ApiRequest request)
		{
			User user = FindUser(request);
			int id = ApiRequest.Int(request.Request, "event_id");
			EventData ev = EventData.FirstOrDefault(e => e.id == id);
			if (ev == null) {
				throw new ApiError(404, "event not found");
			}
			Func<User, int> score = u => u.clears.ContainsKey(ev.quest_id) ? u.clears[ev.quest_id].hi_score : 0;
			var ranked = Ranked(Users.Values.Where(u => score(u) > 0), score);
			return new {
				my_ranking = new[] { new { rank = score(user) > 0 ? RankOf(ranked, score(user)) : 0, score = score(user), thumbnail_url = ThumbnailUrl(user), name = user.name } },
				ranking_list = Page(ranked, request).Select(p => new {
					rank = RankOf(ranked, p.Value),
					score = p.Value,
					user_id = p.Key.id,
					thumbnail_url = ThumbnailUrl(p.Key),
					name = p.Key.name,
					remaining_time = SendWait(user.heartSentAt, p.Key.id)
				}).ToArray(),
				reward_list = ev.reward_list.Select(r => new {
					from = r.from,
					to = r.to,
					goods_list = r.goods_list.Select(g => new { goods_id = g.goods_id, goods_type_id = g.goods_type_id, give_count = g.give_count }).ToArray()
				}).ToArray()
			};
		}
	}
}
