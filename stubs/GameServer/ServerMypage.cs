// Stand-in for the game's server (not the real server): My Page's actions: notices, login bonuses, apology gifts,
// take-over, review, the garden photo (its upload is kept by the server, see Put), and the plainest garden/get and walklist.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		public string TakeoverFromEmail = "takeover@puzzle-game.example";
		// Given for the store review (user/review/execute).
		public GoodsData ReviewIncentive = new GoodsData { goods_type_id = GoodsStone, goods_id = 1, give_count = 5 };

		// Files put by the stand-in S3 (garden photos), by path (e.g. "develop/Screenshots/1.png"), served by GET.
		public Dictionary<string, byte[]> Uploads { get; } = new Dictionary<string, byte[]>();

		// Open at now: start_at <= now <= end_at (an empty time is open).
		private static bool Open(string startAt, string endAt, DateTime now)
		{
			DateTime start, end;
			return (!TryTime(startAt, out start) || start <= now) && (!TryTime(endAt, out end) || now <= end);
		}

		// The login bonuses open now that the user has not received today.
		private int[] LoginBonusIds(User user)
		{
			DateTime now = Now().LocalDateTime;
			return LoginBonusData.Where(b => Open(b.start_at, b.end_at, now) && LoginBonusDay(user, b.id) != now.Date).Select(b => b.id).ToArray();
		}

		private DateTime LoginBonusDay(User user, int id)
		{
			LoginBonusState state;
			return user.loginBonuses.TryGetValue(id, out state) ? state.day : DateTime.MinValue;
		}

		// login/bonus/receive(login_bonus_id): once a day, the next day's goods of the bonus go to the present box; none when already received.
		private object LoginBonusReceive(ApiRequest request)
		{
			User user = FindUser(request);
			int id = ApiRequest.Int(request.Request, "login_bonus_id");
			LoginBonusData bonus = LoginBonusData.FirstOrDefault(b => b.id == id);
			if (bonus == null || !LoginBonusIds(user).Contains(id)) {
				return new object[0];
			}
			LoginBonusState state;
			if (!user.loginBonuses.TryGetValue(id, out state)) {
				state = new LoginBonusState();
				user.loginBonuses[id] = state;
			}
			state.count++;
			state.day = Now().LocalDateTime.Date;
			GoodsData goods = bonus.days[(state.count - 1) % bonus.days.Count];
			user.presents.Add(new Message { goods_type_id = goods.goods_type_id, goods_id = goods.goods_id, give_count = goods.give_count });
			return new[] { new { id = state.count, login_bonus_id = id, login_count = state.count, goods_id = goods.goods_id, goods_type_id = goods.goods_type_id, give_count = goods.give_count } };
		}

		private CompensationData FindCompensation(ApiRequest request)
		{
			int id = ApiRequest.Int(request.Request, "compensation_id");
			CompensationData compensation = CompensationData.FirstOrDefault(c => c.id == id);
			if (compensation == null) {
				throw new ApiError(404, "compensation not found");
			}
			return compensation;
		}

		// compensation/detail(compensation_id): receivable until the user has received it.
		private object CompensationDetail(ApiRequest request)
		{
			User user = FindUser(request);
			CompensationData compensation = FindCompensation(request);
			return new { id = compensation.id, title = compensation.title, description = compensation.description, receive_flag = !user.receivedCompensations.Contains(compensation.id) };
		}

		// compensation/receive(compensation_id): the goods given once; the wallet and hearts after it.
		private object CompensationReceive(ApiRequest request)
		{
			User user = FindUser(request);
			CompensationData compensation = FindCompensation(request);
			bool received = user.receivedCompensations.Add(compensation.id);
			if (received) {
				Give(user, compensation.goods);
			}
			return new { received = received, user = WalletAnswer(user) };
		}

		// user/takeover/password(email, create): create 1 publishes a new code for the email; 0 shows the code held.
		private object UserTakeoverPassword(ApiRequest request)
		{
			User user = FindUser(request);
			if (ApiRequest.Int(request.Request, "create") == 1) {
				string email = ApiRequest.Text(request.Request, "email", "");
				if (!email.Contains("@")) {
					throw new ApiError(400, "メールアドレスが正しくありません");
				}
				user.takeoverEmail = email;
				user.takeoverPassword = Guid.NewGuid().ToString("N").Substring(0, 10);
			}
			return new { from_email = TakeoverFromEmail, email = user.takeoverEmail, takeover_password = user.takeoverPassword };
		}

		// user/takeover(email, takeover_password): the user whose code and email these are moves to this device; the code is used up.
		private object UserTakeover(ApiRequest request)
		{
			string email = ApiRequest.Text(request.Request, "email", "");
			string password = ApiRequest.Text(request.Request, "takeover_password", "");
			User user = Users.Values.FirstOrDefault(u => u.takeoverPassword != "" && u.takeoverPassword == password
				&& string.Equals(u.takeoverEmail, email, StringComparison.OrdinalIgnoreCase));
			if (user == null) {
				throw new ApiError(404, "引継ぎコードまたはメールアドレスが違います");
			}
			user.deviceId = request.Did;
			user.takeoverPassword = "";
			Dictionary<string, object> answer = UserFields(user);
			answer["user_id"] = user.id.ToString();
			return answer;
		}

		private object UserReviewStatus(ApiRequest request)
		{
			User user = FindUser(request);
			return new { review_flag = user.reviewed ? 1 : 0, incentive = ReviewIncentiveAnswer() };
		}

		// user/review/execute: the incentive given at the first review.
		private object UserReviewExecute(ApiRequest request)
		{
			User user = FindUser(request);
			if (!user.reviewed) {
				user.reviewed = true;
				Give(user, ReviewIncentive.goods_type_id, ReviewIncentive.goods_id, ReviewIncentive.give_count);
			}
			Dictionary<string, object> answer = UserFields(user);
			answer["user_id"] = user.id.ToString();
			return answer;
		}

		private object ReviewIncentiveAnswer()
		{
			return new { goods_id = ReviewIncentive.goods_id, goods_type_id = ReviewIncentive.goods_type_id, give_count = ReviewIncentive.give_count };
		}

		private string ScreenshotPath(User user)
		{
			return Uploads.Keys.FirstOrDefault(k => k.EndsWith("Screenshots/" + user.id + ".png"));
		}

		// The address the user's last uploaded garden photo is served at, "" while there is none.
		private string ThumbnailUrl(User user)
		{
			string path = ScreenshotPath(user);
			return path != null ? Url + path : "";
		}

		// thumbnail/save: the user's uploaded garden photo is published (success 0 when none was uploaded).
		private object ThumbnailSave(ApiRequest request)
		{
			User user = FindUser(request);
			if (ScreenshotPath(user) == null) {
				return new { success = 0 };
			}
			user.thumbnailSavedAt = Now();
			return new { success = 1 };
		}

		// thumbnail/list: the users whose garden photo is published, newest first.
		private object ThumbnailList(ApiRequest request)
		{
			FindUser(request);
			return new {
				user_list = Users.Values.Where(u => u.thumbnailSavedAt != null).OrderByDescending(u => u.thumbnailSavedAt)
					.Select(u => new { user_id = u.id, thumbnail_url = ThumbnailUrl(u), name = u.name, number = u.likes.Count }).ToArray()
			};
		}
	}

	// A user's progress in one login bonus.
	public class LoginBonusState
	{
		public int count;
		public DateTime day;
	}

	// data/login_bonuses.json: each bonus gives its days' goods in turn, one a day.
	public class LoginBonusFile
	{
		public List<LoginBonusData> login_bonuses = new List<LoginBonusData>();
	}

	public class LoginBonusData
	{
		public int id;
		public string start_at = "";
		public string end_at = "";
		public List<GoodsData> days = new List<GoodsData>();
	}

	// data/compensations.json: the apology gifts that news notices name.
	public class CompensationFile
	{
		public List<CompensationData> compensations = new List<CompensationData>();
	}

	public class CompensationData
	{
		public int id;
		public string title = "";
		public string description = "";
		public List<GoodsData> goods = new List<GoodsData>();
	}
}
