// Stand-in for the game's server (not the real server): what users do for each other's gardens: follows and likes (api/user/follow, unfollow, like),
// the gardens' photos to stroll through (api/thumbnail/list) and the rankings (api/ranking/list), from the users' state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		// Liked today by that user: a user likes a garden once a day.
		private bool LikedToday(User from, User to)
		{
			DateTimeOffset time;
			return from.likedAt.TryGetValue(to.id, out time) && time.LocalDateTime.Date == Now().LocalDateTime.Date;
		}

		// user/follow(follow_user_id), user/unfollow(follow_user_id): another user followed or no more.
		private object UserFollow(ApiRequest request)
		{
			User user = FindUser(request);
			User other = OtherUser(ApiRequest.Int(request.Request, "follow_user_id"));
			if (other == user) {
				throw new ApiError(400, "cannot follow yourself");
			}
			user.follows.Add(other.id);
			return new { };
		}

		private object UserUnfollow(ApiRequest request)
		{
			User user = FindUser(request);
			user.follows.Remove(ApiRequest.Int(request.Request, "follow_user_id"));
			return new { };
		}

		// user/like(like_user_id): another user's garden liked, once a day; the like goes to that user's like box.
		private object UserLike(ApiRequest request)
		{
			User user = FindUser(request);
			User other = OtherUser(ApiRequest.Int(request.Request, "like_user_id"));
			if (other == user) {
				throw new ApiError(400, "cannot like yourself");
			}
			if (LikedToday(user, other)) {
				throw new ApiError(403, "今日はもういいねしました");
			}
			user.likedAt[other.id] = Now();
			other.likes.Add(new Message { fromUserId = user.id });
			return new { };
		}

		// thumbnail/list: the gardens' photos to stroll through: every user's, the most liked first.
		private object ThumbnailList(ApiRequest request)
		{
			FindUser(request);
			return new {
				user_list = Users.Values.OrderByDescending(u => u.likes.Count).ThenBy(u => u.id)
					.Select(u => new { user_id = u.id, thumbnail_url = "", name = u.name, number = u.likes.Count }).ToArray()
			};
		}

		// ranking/list(type, offset, limit): the users by stars won (type 1), followers (2) or likes received (3), the most first; and the requester's place.
		private object RankingList(ApiRequest request)
		{
			User self = FindUser(request);
			int type = ApiRequest.Int(request.Request, "type");
			Func<User, int> number;
			switch (type) {
			case 1: number = u => u.clears.Values.Sum(c => c.star_count); break;
			case 2: number = u => Users.Values.Count(f => f.follows.Contains(u.id)); break;
			case 3: number = u => u.likes.Count; break;
			default: throw new ApiError(400, "unknown ranking type " + type);
			}
			List<User> ranked = Users.Values.OrderByDescending(number).ThenBy(u => u.id).ToList();
			int limit = ApiRequest.Int(request.Request, "limit", 20);
			return new {
				my_ranking = new { name = self.name, thumbnail_url = "", rank = ranked.IndexOf(self) + 1, number = number(self) },
				ranking_list = ranked.Select((u, i) => new { rank = i + 1, number = number(u), user_id = u.id.ToString(), thumbnail_url = "", name = u.name, remaining_time = 0 })
					.Skip(Math.Max(0, ApiRequest.Int(request.Request, "offset"))).Take(limit > 0 ? limit : ranked.Count).ToArray()
			};
		}
	}
}
