// Stand-in for the game's server (not the real server): follows between users and the friend list (api/user/follow,
// user/unfollow, playfriends/list). Friends are users who follow each other.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		public const int FriendListFriends = 1;
		public const int FriendListFollows = 2;
		public const int FriendListFollowers = 3;

		private IEnumerable<User> Followers(User user)
		{
			return Users.Values.Where(u => u.follows.Contains(user.id)).OrderBy(u => u.id);
		}

		private IEnumerable<User> Follows(User user)
		{
			return user.follows.Where(Users.ContainsKey).OrderBy(id => id).Select(id => Users[id]);
		}

		private IEnumerable<User> Friends(User user)
		{
			return Follows(user).Where(u => u.follows.Contains(user.id));
		}

		// How far a user has played: the story stages cleared.
		private int ClearedStageCount(User user)
		{
			return StagesOf(StoryMapId).Count(s => IsCleared(user, s.id));
		}

		// playfriends/list(type 1 friends, 2 follows, 3 followers, offset, limit): with the wait until the user may send each a heart.
		private object PlayfriendsList(ApiRequest request)
		{
			User user = FindUser(request);
			IEnumerable<User> list;
			switch (ApiRequest.Int(request.Request, "type")) {
			case FriendListFriends: list = Friends(user); break;
			case FriendListFollows: list = Follows(user); break;
			case FriendListFollowers: list = Followers(user); break;
			default: throw new ApiError(400, "bad type");
			}
			return Page(list, request).Select(f => new {
				user_id = f.id.ToString(),
				thumbnail_url = ThumbnailUrl(f),
				name = f.name,
				remaining_time = SendWait(user.heartSentAt, f.id),
				clear_stage_no = ClearedStageCount(f)
			}).ToArray();
		}

		// user/follow(follow_user_id): followed; the other gets a follow notice the first time.
		private object UserFollow(ApiRequest request)
		{
			User user = FindUser(request);
			User other = OtherUser(user, ApiRequest.Int(request.Request, "follow_user_id"));
			if (user.follows.Add(other.id)) {
				other.messages.Add(new Message { type = MessageFollow, fromUserId = user.id });
			}
			return new { };
		}

		// user/unfollow(follow_user_id)
		private object UserUnfollow(ApiRequest request)
		{
			User user = FindUser(request);
			user.follows.Remove(OtherUser(user, ApiRequest.Int(request.Request, "follow_user_id")).id);
			return new { };
		}
	}
}
