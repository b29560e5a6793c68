// Stand-in for the game's server (not the real server): the HTTP API on 127.0.0.1 and its static file server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
	public partial class Server : IDisposable
	{
		public int Port { get; private set; }
		public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

		// When not null, every api/ action answers status 503 with this message.
		public string Maintenance { get; set; }
		public Dictionary<int, User> Users { get; } = new Dictionary<int, User>();
		// The api actions received, in order (e.g. "api/user/auth").
		public List<string> Actions { get; } = new List<string>();
		// The server's clock (a test may set it to move time on).
		public Func<DateTimeOffset> Now = () => DateTimeOffset.UtcNow;

		private readonly string dataFolder;
		private readonly object gate = new object();
		private readonly HashSet<string> tokens = new HashSet<string>();
		private readonly Dictionary<string, Func<ApiRequest, object>> actions = new Dictionary<string, Func<ApiRequest, object>>();
		private HttpListener listener;
		private Thread thread;

		private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public Server(string dataFolder)
		{
			this.dataFolder = Path.GetFullPath(dataFolder);
			LoadData();
			RegisterActions();
		}

		// Every api action, in one place. Each area's handlers live in their own partial file.
		private void RegisterActions()
		{
			actions["api/token"] = Token;
			actions["api/version/get"] = VersionGet;
			actions["api/user/create"] = UserCreate;
			actions["api/user/auth"] = UserAuth;
			actions["api/user/get"] = UserGet;
			actions["api/user/edit"] = UserEdit;
			actions["api/quest/list"] = QuestList;
			actions["api/quest/detail"] = QuestDetail;
			actions["api/user/quest/play"] = UserQuestPlay;
			actions["api/user/quest/play/continue"] = UserQuestPlayContinue;
			actions["api/user/quest/play/result"] = UserQuestPlayResult;
			actions["api/user/quest/play/giveup"] = UserQuestPlayGiveup;
			actions["api/map/reward/list"] = MapRewardList;
			actions["api/map/reward/receive"] = MapRewardReceive;
			actions["api/event/detail"] = EventDetail;
			actions["api/shop/goods/list"] = ShopGoodsList;
			actions["api/shop/goods/buy"] = ShopGoodsBuy;
			actions["api/user/goods/list"] = UserGoodsList;
			actions["api/user/goods/use"] = UserGoodsUse;
			actions["api/ad/status"] = AdStatus;
			actions["api/ad/reward"] = AdReward;
			actions["api/gacha/list"] = GachaList;
			actions["api/gacha/lottery"] = GachaLottery;
			actions["api/snsincentive/detail"] = SnsIncentiveDetail;
			actions["api/snsincentive/execute"] = SnsIncentiveExecute;
			actions["api/notice/list"] = NoticeList;
			actions["api/login/bonus/receive"] = LoginBonusReceive;
			actions["api/compensation/detail"] = CompensationDetail;
			actions["api/compensation/receive"] = CompensationReceive;
			actions["api/user/takeover/password"] = UserTakeoverPassword;
			actions["api/user/takeover"] = UserTakeover;
			actions["api/user/review/status"] = UserReviewStatus;
			actions["api/user/review/execute"] = UserReviewExecute;
			actions["api/thumbnail/save"] = ThumbnailSave;
			actions["api/thumbnail/list"] = ThumbnailList;
			actions["api/garden/get"] = GardenGet;
			actions["api/sanriofriends/walklist"] = FriendsWalkList;
			actions["api/list/present"] = ListPresent;
			actions["api/list/message"] = ListMessage;
			actions["api/list/like"] = ListLike;
			actions["api/list/request"] = ListRequest;
			actions["api/message/receive"] = MessageReceive;
			actions["api/message/receive/multiple"] = MessageReceiveMultiple;
			actions["api/message/send"] = MessageSend;
			actions["api/message/reply"] = MessageReply;
			actions["api/message/delete"] = MessageDelete;
			actions["api/playfriends/list"] = PlayfriendsList;
			actions["api/user/follow"] = UserFollow;
			actions["api/user/unfollow"] = UserUnfollow;
			actions["api/life/recovery"] = LifeRecovery;
			actions["api/store/product"] = StoreProduct;
			actions["api/verify/googleplay"] = VerifyGooglePlay;
			actions["api/verify/appstore"] = VerifyAppstore;
			actions["api/ranking/list"] = RankingList;
			actions["api/event/ranking"] = EventRanking;
			actions["api/garden/save"] = GardenSave;
			actions["api/garden/visit"] = GardenVisit;
			actions["api/sanriofriends/series"] = FriendsSeries;
			actions["api/sanriofriends/list"] = FriendsList;
			actions["api/sanriofriends/detail"] = FriendsDetail;
			actions["api/sanriofriends/present"] = FriendsPresent;
			actions["api/user/like"] = UserLike;
		}

		public void Start(int port = 0)
		{
			for (int attempt = 0; ; attempt++) {
				int chosen = port != 0 ? port : FreePort();
				var l = new HttpListener();
				l.Prefixes.Add("http://127.0.0.1:" + chosen + "/");
				try {
					l.Start();
				} catch (HttpListenerException) {
					l.Close();
					if (port != 0 || attempt >= 10) {
						throw;
					}
					continue;
				}
				listener = l;
				Port = chosen;
				break;
			}
			thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
			thread.Start();
		}

		public void Stop()
		{
			if (listener == null) {
				return;
			}
			listener.Close();
			listener = null;
			thread.Join(2000);
			thread = null;
		}

		public void Dispose()
		{
			Stop();
		}

		public static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		private void Loop()
		{
			HttpListener l = listener;
			while (true) {
				HttpListenerContext context;
				try {
					context = l.GetContext();
				} catch (Exception) {
					return; // stopped
				}
				try {
					Handle(context);
				} catch (Exception e) {
					Console.Error.WriteLine("[GameServer] " + e);
					try { context.Response.StatusCode = 500; } catch (Exception) { }
				}
				try { context.Response.Close(); } catch (Exception) { }
			}
		}

		private void Handle(HttpListenerContext context)
		{
			string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
			if (Environment.GetEnvironmentVariable("GAME_LOG") != null) {
				Console.WriteLine("[server] " + context.Request.HttpMethod + " /" + path);
			}
			if (context.Request.HttpMethod == "PUT") {
				Put(context, path);
			} else if (context.Request.HttpMethod == "GET") {
				ServeFile(context.Response, path);
			} else if (context.Request.HttpMethod == "POST" && path.StartsWith("api/")) {
				string body;
				using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) {
					body = reader.ReadToEnd();
				}
				string answer = Api(path, body, context.Request.Headers["X-MDF-Authorization"]);
				byte[] bytes = Encoding.UTF8.GetBytes(answer);
				context.Response.StatusCode = 200;
				context.Response.ContentType = "application/json; charset=utf-8";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			} else {
				context.Response.StatusCode = 404;
			}
		}

		private void ServeFile(HttpListenerResponse response, string path)
		{
			byte[] upload;
			lock (gate) {
				Uploads.TryGetValue(path, out upload);
			}
			if (upload != null) {
				Send(response, upload);
				return;
			}
			string file = Path.GetFullPath(Path.Combine(dataFolder, path));
			if (!file.StartsWith(dataFolder + Path.DirectorySeparatorChar) || !File.Exists(file)) {
				response.StatusCode = 404;
				return;
			}
			Send(response, File.ReadAllBytes(file));
		}

		// An uploaded file (the stand-in S3's PUT) is kept in memory and served at its path.
		private void Put(HttpListenerContext context, string path)
		{
			using (var memory = new MemoryStream()) {
				context.Request.InputStream.CopyTo(memory);
				lock (gate) {
					Uploads[path] = memory.ToArray();
				}
			}
			context.Response.StatusCode = 200;
		}

		private static void Send(HttpListenerResponse response, byte[] bytes)
		{
			response.StatusCode = 200;
			response.ContentType = "application/octet-stream";
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
		}

		// Answers one api action: always a JSON object with status, message, sec and response.
		private string Api(string action, string body, string token)
		{
			lock (gate) {
				Actions.Add(action);
				int status = 0;
				string message = "";
				object response = null;
				try {
					if (Maintenance != null) {
						throw new ApiError(503, Maintenance);
					}
					Func<ApiRequest, object> handler;
					if (!actions.TryGetValue(action, out handler)) {
						throw new ApiError(404, "unknown action " + action);
					}
					if (action != "api/token" && (token == null || !tokens.Contains(token))) {
						throw new ApiError(401, "unauthorized");
					}
					response = handler(new ApiRequest(action, body));
				} catch (ApiError e) {
					status = e.Status;
					message = e.Message;
				}
				return JsonSerializer.Serialize(new {
					status = status,
					message = message,
					sec = (int)Now().ToUnixTimeSeconds(),
					response = response ?? new { }
				}, jsonOptions);
			}
		}

		private object Token(ApiRequest request)
		{
			string token = Guid.NewGuid().ToString("N");
			tokens.Add(token);
			return new { access_token = token };
		}
	}

	// An answer with a non-zero status.
	public class ApiError : Exception
	{
		public int Status { get; private set; }

		public ApiError(int status, string message) : base(message)
		{
			Status = status;
		}
	}

	// One api request's body: did, user_id, ... and its "request" and "options" objects.
	public class ApiRequest
	{
		public string Action;
		public string Did;
		public int UserId;
		public JsonElement Body;
		public JsonElement Request;
		public JsonElement Options;

		public ApiRequest(string action, string body)
		{
			Action = action;
			try {
				Body = JsonDocument.Parse(string.IsNullOrEmpty(body) ? "{}" : body).RootElement;
			} catch (JsonException) {
				throw new ApiError(400, "bad request");
			}
			if (Body.ValueKind != JsonValueKind.Object) {
				throw new ApiError(400, "bad request");
			}
			Did = Text(Body, "did");
			UserId = Int(Body, "user_id");
			Request = Member(Body, "request");
			Options = Member(Body, "options");
		}

		public static JsonElement Member(JsonElement obj, string name)
		{
			JsonElement value;
			if (obj.ValueKind == JsonValueKind.Object && obj.TryGetProperty(name, out value)) {
				return value;
			}
			return default(JsonElement);
		}

		public static string Text(JsonElement obj, string name, string fallback = null)
		{
			JsonElement value = Member(obj, name);
			return value.ValueKind == JsonValueKind.String ? value.GetString() : fallback;
		}

		public static int Int(JsonElement obj, string name, int fallback = 0)
		{
			JsonElement value = Member(obj, name);
			int result;
			if (value.ValueKind == JsonValueKind.Number && value.TryGetInt32(out result)) {
				return result;
			}
			if (value.ValueKind == JsonValueKind.String && int.TryParse(value.GetString(), out result)) {
				return result;
			}
			return fallback;
		}

		public static bool Bool(JsonElement obj, string name)
		{
			return Member(obj, name).ValueKind == JsonValueKind.True;
		}
	}
}
