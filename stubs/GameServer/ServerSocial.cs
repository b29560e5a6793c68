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
	}
}
