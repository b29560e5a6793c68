// Stand-in for the game's server (not the real server): the api/user/... actions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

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
			answer["head_of_stage"] = HeadOfStage(user, StoryMapId);
			return answer;
		}

		private object UserGet(ApiRequest request)
		{
			User user = FindUser(request);
			Dictionary<string, object> answer = UserFields(user);
			answer["user_id"] = user.id;
			// head_of_challenge_stage asks for the challenge map's head instead of the story map's
			bool challenge = ApiRequest.Bool(request.Options, "head_of_challenge_stage") && !ApiRequest.Bool(request.Options, "head_of_stage");
			answer["head_of_stage"] = HeadOfStage(user, challenge ? ChallengeMapId : StoryMapId);
			answer["thumbnail_url"] = ThumbnailUrl(user);
			answer["number_of_unread"] = UnreadCount(user);
			answer["is_free_gacha"] = HasFreeDraw(user) ? 1 : 0;
			return answer;
		}

		// user/edit(name, profile, language, push_token[, sns_account]): the fields given saved in the user; an empty name keeps the name, a longer one than MaxNameLength is refused.
		private object UserEdit(ApiRequest request)
		{
			User user = FindUser(request);
			string name = ApiRequest.Text(request.Request, "name");
			if (name != null) {
				name = name.Trim();
				if (name.Length > MaxNameLength) {
					throw new ApiError(400, "名前は最大" + MaxNameLength + "文字です");
				}
				if (name.Length > 0) {
					user.name = name;
				}
			}
			user.profile = ApiRequest.Text(request.Request, "profile", user.profile);
			user.pushToken = ApiRequest.Text(request.Request, "push_token", user.pushToken);
			string language = ApiRequest.Text(request.Request, "language", "");
			if (language != "") {
				user.language = language;
			}
			JsonElement sns = ApiRequest.Member(request.Request, "sns_account");
			if (sns.ValueKind == JsonValueKind.Object && !string.IsNullOrEmpty(ApiRequest.Text(sns, "sns_id"))) {
				user.snsType = ApiRequest.Int(sns, "sns_type");
			}
			Dictionary<string, object> answer = UserFields(user);
			answer.Remove("life");
			answer.Remove("incentive");
			answer.Remove("review_flag");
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
				{ "number_of_follow", Follows(user).Count() },
				{ "number_of_follower", Followers(user).Count() },
				{ "language", user.language },
				{ "review_flag", user.reviewed ? 1 : 0 },
				{ "admin_user", new { id = user.id, social_id = 0, contact_id = user.contactId } },
				{ "sns_account", new { sns_type = user.snsType } },
				{ "life", LifeAnswer(user) },
				{ "incentive", ReviewIncentiveAnswer() }
			};
		}
	}
}
