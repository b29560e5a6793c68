// Stand-in for the game's server (not the real server): the api/user/... actions.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class Server
	{
		private int nextUserId = 1;

		private object UserCreate(ApiRequest request)
		{
			var user = new User {
				id = nextUserId++,
				deviceId = request.Did,
				deviceType = ApiRequest.Int(request.Body, "device_type"),
				osVersion = ApiRequest.Text(request.Body, "os_version", ""),
				language = ApiRequest.Text(request.Request, "language", "jp"),
				contactId = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant()
			};
			Users[user.id] = user;
			Dictionary<string, object> answer = UserFields(user);
			answer["user_id"] = user.id;
			return answer;
		}

		private object UserAuth(ApiRequest request)
		{
			User user = FindUser(request);
			Dictionary<string, object> answer = UserFields(user);
			answer["user_id"] = user.id.ToString();
			answer["head_of_stage"] = new { };
			return answer;
		}

		private object UserGet(ApiRequest request)
		{
			User user = FindUser(request);
			Dictionary<string, object> answer = UserFields(user);
			answer["user_id"] = user.id;
			answer["head_of_stage"] = new { };
			answer["thumbnail_url"] = "";
			answer["number_of_unread"] = 0;
			answer["is_free_gacha"] = 0;
			return answer;
		}

		// The user that the body's user_id and did name, or status 404.
		private User FindUser(ApiRequest request)
		{
			User user;
			if (!Users.TryGetValue(request.UserId, out user) || user.deviceId != request.Did) {
				throw new ApiError(404, "user not found");
			}
			return user;
		}

		// The fields that the user answers share, from the user's state.
		private Dictionary<string, object> UserFields(User user)
		{
			return new Dictionary<string, object> {
				{ "user_id", user.id },
				{ "name", user.name },
				{ "profile", user.profile },
				{ "sns_account_id", 0 },
				{ "device_type", user.deviceType },
				{ "os_version", user.osVersion },
				{ "stone", user.stone },
				{ "drop", user.drop },
				{ "current_area_id", user.currentAreaId },
				{ "current_stage_id", user.currentStageId },
				{ "number_of_follow", 0 },
				{ "number_of_follower", 0 },
				{ "language", user.language },
				{ "review_flag", 0 },
				{ "admin_user", new { id = user.id, social_id = 0, contact_id = user.contactId } },
				{ "sns_account", new { sns_type = 0 } },
				{ "life", new {
					max_life = user.maxLife,
					life = user.life,
					recovery_rest_time = user.life < user.maxLife ? LifeRecoveryTime : 0,
					recovery_time = LifeRecoveryTime
				} },
				{ "incentive", new { goods_id = 0, goods_type_id = 0, give_count = 0 } }
			};
		}
	}
}
