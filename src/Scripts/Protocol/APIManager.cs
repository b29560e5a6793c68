/*
 * Sends the game's server API calls over HTTP. GameAPIManager keeps the host, device id, user id
 * and access token that all calls share. Each Post overload pairs a request body type with its
 * path and response type and returns an unsent GameAPIRequest. The caller runs that request's Send
 * as a coroutine and then reads result and isError. Send gets a token if none is held, then stamps
 * and serializes the body and waits for the reply. On a transport or parse failure it shows the
 * error modal and resends unless retry is off; otherwise it branches on the status field of the
 * parsed reply.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

/*
 * ゲームサーバーAPIマネージャー
 */
public class GameAPIManager : MonoBehaviour
{
	/// <summary>
	/// Only ChangeHost sets this. Every request URL is this value followed by the action path, so
	/// Init or ChangeHost must run before any Send.
	/// </summary>
	public string hostURL{ get; private set; }
	public string deviceId{ get; private set; }
	/// <summary>
	/// deviceId and userId are copied into the body at send time. A change here therefore affects
	/// later sends, including retries of requests created earlier.
	/// </summary>
	public int userId{ get; set; }
	/// <summary>
	/// Empty means no token yet, so the next Send fetches one first. HandleError clears it on
	/// status 401 so that the resend fetches a fresh one.
	/// </summary>
	public string accessToken { get; set; }

	private const string DevelopURL = "https://dev.puzzle-api.example/";
	private const string StagingURL = "https://stg.puzzle-api.example/";
	private const string ProductionURL  = "https://api.puzzle-game.example/";

	/// <summary>
	/// Assigned in the Unity inspector; every error dialog shown by GameAPIRequest goes through
	/// this modal.
	/// </summary>
	[SerializeField]
	private ErrorModal errorModal;
	public ErrorModal error { get { return errorModal; } }
	public HostingServer host{ get; private set; }

	/// <summary>
	/// Selects the host from Config.Host and then stores the ids. Call this before the first
	/// request.
	/// </summary>
	public void Init(string deviceId, int userId)
	{
		this.ChangeHost (Config.Host);
		this.deviceId = deviceId;
		this.userId = userId;
	}

	public void ChangeHost(HostingServer host)
	{
		this.host = host;

		// A value outside the three listed cases still updates host but leaves hostURL as it was.
		switch (host) {
		case HostingServer.Develop:
			this.hostURL = DevelopURL;
			break;
		case HostingServer.Staging:
			this.hostURL = StagingURL;
			break;
		case HostingServer.Production:
			this.hostURL = ProductionURL;
			break;
		}
	}

	/*
	 * API項目
	 */
	public GameAPIRequest<VersionGetResponseJSON> Post(VersionGetRequestJSON json)
	{
		// Each overload only builds the request; nothing is sent until the caller runs Send. The
		// overload is chosen by the static type of the argument, so each request type fixes both
		// the path and the response type.
		return new GameAPIRequest<VersionGetResponseJSON>( this, "api/version/get", "POST", json);
	}

	public GameAPIRequest<UserCreateResponseJSON> Post(UserCreateRequestJSON json)
	{
		// A fifth argument of true sets ignoreError. An unhandled error status then shows the
		// modal with its third argument true and sets isError instead of logging an error, so the
		// caller can check isError afterwards.
		return new GameAPIRequest<UserCreateResponseJSON>( this, "api/user/create", "POST", json, true);
	}

	public GameAPIRequest<UserAuthResponseJSON> Post(UserAuthRequestJSON json)
	{
		return new GameAPIRequest<UserAuthResponseJSON>( this, "api/user/auth", "POST", json);
	}

	public GameAPIRequest<UserAuthResponseJSON> Post(UserAuthRequestWithSNSAccountJSON json)
	{
		// Both auth request types post to the same path and share one response type.
		return new GameAPIRequest<UserAuthResponseJSON>( this, "api/user/auth", "POST", json);
	}

	public GameAPIRequest<GardenSaveResponseJSON> Post(GardenSaveRequestJSON json)
	{
		return new GameAPIRequest<GardenSaveResponseJSON>( this, "api/garden/save", "POST", json);
	}

	public GameAPIRequest<GardenGetResponseJSON> Post(GardenGetRequestJSON json)
	{
		return new GameAPIRequest <GardenGetResponseJSON>( this, "api/garden/get", "POST", json);
	}

	public GameAPIRequest<GardenVisitResponseJSON> Post(GardenVisitRequestJSON json)
	{
		return new GameAPIRequest <GardenVisitResponseJSON>( this, "api/garden/visit", "POST", json);
	}

	public GameAPIRequest<UserTakeoverPasswordResponseJSON> Post(UserTakeoverPasswordRequestJSON json)
	{
		return new GameAPIRequest<UserTakeoverPasswordResponseJSON>( this, "api/user/takeover/password", "POST", json, true);
	}

	public GameAPIRequest<UserTakeoverResponseJSON> Post(UserTakeoverRequestJSON json)
	{
		return new GameAPIRequest<UserTakeoverResponseJSON>( this, "api/user/takeover", "POST", json, true);
	}

	public GameAPIRequest<UserEditResponseJSON> Post(UserEditRequestJSON json)
	{
		return new GameAPIRequest<UserEditResponseJSON>( this, "api/user/edit", "POST", json, true);
	}

	public GameAPIRequest<UserEditResponseJSON> Post(UserEditRequestWithSnsAccountJSON json)
	{
		return new GameAPIRequest<UserEditResponseJSON> (this, "api/user/edit", "POST", json, true);
	}

	public GameAPIRequest<UserGetResponseJSON> Post(UserGetRequestJSON json)
	{
		return new GameAPIRequest<UserGetResponseJSON>( this, "api/user/get", "POST", json);
	}

	public GameAPIRequest<UserGoodsListResponseJSON> Post(UserGoodsListRequestJSON json)
	{
		return new GameAPIRequest<UserGoodsListResponseJSON>( this, "api/user/goods/list", "POST", json);
	}

	public GameAPIRequest<UserGoodsUseResponseJSON> Post(UserGoodsUseRequestJSON json)
	{
		return new GameAPIRequest<UserGoodsUseResponseJSON>( this, "api/user/goods/use", "POST", json, true);
	}

	public GameAPIRequest<LoginBonusReceiveResponseJSON> Post(LoginBonusReceiveRequestJSON json)
	{
		return new GameAPIRequest<LoginBonusReceiveResponseJSON>( this, "api/login/bonus/receive", "POST", json);
	}

	public GameAPIRequest<ListRequestResponseJSON> Post(ListRequestRequestJSON json)
	{
		return new GameAPIRequest<ListRequestResponseJSON>( this, "api/list/request", "POST", json);
	}

	public GameAPIRequest<ListPresentResponseJSON> Post(ListPresentRequestJSON json)
	{
		return new GameAPIRequest<ListPresentResponseJSON>( this, "api/list/present", "POST", json);
	}

	public GameAPIRequest<ListMessageResponseJSON> Post(ListMessageRequestJSON json)
	{
		return new GameAPIRequest<ListMessageResponseJSON>( this, "api/list/message", "POST", json);
	}

	public GameAPIRequest<ListLikeResponseJSON> Post(ListLikeRequestJSON json)
	{
		return new GameAPIRequest<ListLikeResponseJSON>( this, "api/list/like", "POST", json);
	}

	public GameAPIRequest<StoreProductResponseJSON> Post(StoreProductRequestJSON json)
	{
		return new GameAPIRequest<StoreProductResponseJSON>( this, "api/store/product", "POST", json);
	}

	public GameAPIRequest<ShopGoodsListResponseJSON> Post(ShopGoodsListRequestJSON json)
	{
		return new GameAPIRequest<ShopGoodsListResponseJSON>( this, "api/shop/goods/list", "POST", json);
	}

	public GameAPIRequest<ShopGoodsBuyResponseJSON> Post(ShopGoodsBuyRequestJSON json)
	{
		return new GameAPIRequest<ShopGoodsBuyResponseJSON>( this, "api/shop/goods/buy", "POST", json);
	}

	public GameAPIRequest<PlayFriendsListResponseJSON> Post(PlayFriendsListRequestJSON json)
	{
		return new GameAPIRequest<PlayFriendsListResponseJSON>( this, "api/playfriends/list", "POST", json);
	}

	public GameAPIRequest<MessageSendResponseJSON> Post(MessageSendRequestJSON json)
	{
		return new GameAPIRequest<MessageSendResponseJSON>( this, "api/message/send", "POST", json);
	}

	public GameAPIRequest<MessageReplyResponseJSON> Post(MessageReplyRequestJSON json)
	{
		return new GameAPIRequest<MessageReplyResponseJSON>( this, "api/message/reply", "POST", json);
	}

	public GameAPIRequest<DradavanFriendsSeriesResponseJSON> Post(DradavanFriendsSeriesRequestJSON json)
	{
		return new GameAPIRequest<DradavanFriendsSeriesResponseJSON>( this, "api/sanriofriends/series", "POST", json);
	}

	public GameAPIRequest<DradavanFriendsListResponseJSON> Post(DradavanFriendsListRequestJSON json)
	{
		return new GameAPIRequest<DradavanFriendsListResponseJSON>( this, "api/sanriofriends/list", "POST", json);
	}

	public GameAPIRequest<DradavanFriendsDetailResponseJSON> Post(DradavanFriendsDetailRequestJSON json)
	{
		return new GameAPIRequest<DradavanFriendsDetailResponseJSON>( this, "api/sanriofriends/detail", "POST", json);
	}

	public GameAPIRequest<DradavanFriendsWalkListResponseJSON> Post(DradavanFriendsWalkListRequestJSON json)
	{
		return new GameAPIRequest<DradavanFriendsWalkListResponseJSON>( this, "api/sanriofriends/walklist", "POST", json);
	}

	public GameAPIRequest<DradavanFriendsPresentResponseJSON> Post(DradavanFriendsPresentRequestJSON json)
	{
		return new GameAPIRequest<DradavanFriendsPresentResponseJSON>( this, "api/sanriofriends/present", "POST", json);
	}

	public GameAPIRequest<GachaListResponseJSON> Post(GachaListRequestJSON json)
	{
		return new GameAPIRequest<GachaListResponseJSON>( this, "api/gacha/list", "POST", json);
	}

	public GameAPIRequest<GachaLotteryResponseJSON> Post(GachaLotteryRequestJSON json)
	{
		return new GameAPIRequest<GachaLotteryResponseJSON>( this, "api/gacha/lottery", "POST", json);
	}

	public GameAPIRequest<SNSIncentiveDetailResponseJSON> Post(SNSIncentiveDetailRequestJSON json)
	{
		return new GameAPIRequest<SNSIncentiveDetailResponseJSON>( this, "api/snsincentive/detail", "POST", json);
	}

	public GameAPIRequest<SNSIncentiveExecuteResponseJSON> Post(SNSIncentiveExecuteRequestJSON json)
	{
		return new GameAPIRequest<SNSIncentiveExecuteResponseJSON>( this, "api/snsincentive/execute", "POST", json);
	}

	public GameAPIRequest<UserReviewStatusResponseJSON> Post(UserReviewStatusRequestJSON json)
	{
		return new GameAPIRequest<UserReviewStatusResponseJSON>( this, "api/user/review/status", "POST", json);
	}

	public GameAPIRequest<UserReviewExecuteResponseJSON> Post(UserReviewExecuteRequestJSON json)
	{
		return new GameAPIRequest<UserReviewExecuteResponseJSON>( this, "api/user/review/execute", "POST", json);
	}

	public GameAPIRequest<LifeRecoveryResponseJSON> Post(LifeRecoveryRequestJSON json)
	{
		return new GameAPIRequest<LifeRecoveryResponseJSON>( this, "api/life/recovery", "POST", json);
	}

	public GameAPIRequest<RankingListResponseJSON> Post(RankingListRequestJSON json)
	{
		return new GameAPIRequest<RankingListResponseJSON>( this, "api/ranking/list", "POST", json);
	}

	public GameAPIRequest<QuestListResponseJSON> Post(QuestListRequestJSON json)
	{
		return new GameAPIRequest<QuestListResponseJSON>( this, "api/quest/list", "POST", json);
	}

	public GameAPIRequest<QuestDetailResponseJSON> Post(QuestDetailRequestJSON json)
	{
		return new GameAPIRequest<QuestDetailResponseJSON>( this, "api/quest/detail", "POST", json);
	}

	public GameAPIRequest<UserQuestPlayResponseJSON> Post(UserQuestPlayRequestJSON json)
	{
		return new GameAPIRequest<UserQuestPlayResponseJSON>( this, "api/user/quest/play", "POST", json);
	}

	public GameAPIRequest<UserQuestPlayContinueResponseJSON> Post(UserQuestPlayContinueRequestJSON json)
	{
		return new GameAPIRequest<UserQuestPlayContinueResponseJSON>( this, "api/user/quest/play/continue", "POST", json);
	}

	public GameAPIRequest<UserQuestPlayResultResponseJSON> Post(UserQuestPlayResultRequestJSON json)
	{
		return new GameAPIRequest<UserQuestPlayResultResponseJSON>( this, "api/user/quest/play/result", "POST", json);
	}

	public GameAPIRequest<UserQuestPlayGiveupResponseJSON> Post(UserQuestPlayGiveupRequestJSON json)
	{
		return new GameAPIRequest<UserQuestPlayGiveupResponseJSON>( this, "api/user/quest/play/giveup", "POST", json);
	}

	public GameAPIRequest<MapRewardListResponseJSON> Post(MapRewardListRequestJSON json)
	{
		return new GameAPIRequest<MapRewardListResponseJSON>(this, "api/map/reward/list", "POST", json);
	}

	public GameAPIRequest<MapRewardReceiveResponseJSON> Post(MapRewardReceiveRequestJSON json)
	{
		return new GameAPIRequest<MapRewardReceiveResponseJSON>( this, "api/map/reward/receive", "POST", json);
	}

	public GameAPIRequest<AdStatusResponseJSON> Post(AdStatusRequestJSON json)
	{
		return new GameAPIRequest<AdStatusResponseJSON>(this, "api/ad/status", "POST", json);
	}

	public GameAPIRequest<AdRewardResponseJSON> Post(AdRewardRequestJSON json)
	{
		// A sixth argument of true sets dontRetry. After a failed transfer or an unparseable reply
		// the modal is shown but the request is not resent from those paths. A 401 status still
		// resends through HandleError.
		return new GameAPIRequest<AdRewardResponseJSON>(this, "api/ad/reward", "POST", json, true, true);
	}

	public GameAPIRequest<MessageReceiveResponseJSON> Post(MessageReceiveRequestJSON json)
	{
		return new GameAPIRequest<MessageReceiveResponseJSON>( this, "api/message/receive", "POST", json);
	}

	public GameAPIRequest<MessageDeleteResponseJSON> Post(MessageDeleteRequestJSON json)
	{
		return new GameAPIRequest<MessageDeleteResponseJSON>( this, "api/message/delete", "POST", json);
	}

	public GameAPIRequest<UserFollowResponseJSON> Post(UserFollowRequestJSON json)
	{
		return new GameAPIRequest<UserFollowResponseJSON>( this, "api/user/follow", "POST", json);
	}

	public GameAPIRequest<UserUnfollowResponseJSON> Post(UserUnfollowRequestJSON json)
	{
		return new GameAPIRequest<UserUnfollowResponseJSON>( this, "api/user/unfollow", "POST", json);
	}

	public GameAPIRequest<UserLikeResponseJSON> Post(UserLikeRequestJSON json)
	{
		return new GameAPIRequest<UserLikeResponseJSON>( this, "api/user/like", "POST", json);
	}

	public GameAPIRequest<VerifyAppstoreResponseJSON> Post(VerifyAppstoreRequestJSON json)
	{
		return new GameAPIRequest<VerifyAppstoreResponseJSON>( this, "api/verify/appstore", "POST", json);
	}

	public GameAPIRequest<VerifyGooglePlayResponseJSON> Post(VerifyGooglePlayRequestJSON json)
	{
		return new GameAPIRequest<VerifyGooglePlayResponseJSON>( this, "api/verify/googleplay", "POST", json);
	}

	public GameAPIRequest<ThumbnailListResponseJSON> Post(ThumbnailListRequestJSON json)
	{
		return new GameAPIRequest<ThumbnailListResponseJSON>( this, "api/thumbnail/list", "POST", json);
	}

	public GameAPIRequest<ThumbnailSaveResponseJSON> Post(ThumbnailSaveRequestJSON json)
	{
		// Passing false here is the same as the default.
		return new GameAPIRequest<ThumbnailSaveResponseJSON>( this, "api/thumbnail/save", "POST", json, false);
	}

	public GameAPIRequest<NoticeListResponseJSON> Post(NoticeListRequestJSON json)
	{
		return new GameAPIRequest<NoticeListResponseJSON>( this, "api/notice/list", "POST", json);
	}

	public GameAPIRequest<CompensationDetailResponseJSON> Post(CompensationDetailRequestJSON json)
	{
		return new GameAPIRequest<CompensationDetailResponseJSON>(this, "api/compensation/detail", "POST", json);
	}

	public GameAPIRequest<CompensationReceiveResponseJSON> Post(CompensationReceiveRequestJSON json)
	{
		return new GameAPIRequest<CompensationReceiveResponseJSON>(this, "api/compensation/receive", "POST", json);
	}

	public GameAPIRequest<MessageReceiveMultipleResponseJSON> Post(MessageReceiveMultipleRequestJSON json)
	{
		return new GameAPIRequest<MessageReceiveMultipleResponseJSON>(this, "api/message/receive/multiple", "POST", json);
	}

	public GameAPIRequest<EventDetailResponseJSON> Post(EventDetailRequestJSON json)
	{
		return new GameAPIRequest<EventDetailResponseJSON>( this, "api/event/detail", "POST", json);
	}
	
	public GameAPIRequest<EventRankingResponseJSON> Post(EventRankingRequestJSON json)
	{
		return new GameAPIRequest<EventRankingResponseJSON>( this, "api/event/ranking", "POST", json);
	}
}

/// <summary>
/// One API call bound to its manager. A Post overload builds it, and running Send as a coroutine
/// sends it. The same instance may resend itself, so result and isError reflect the last attempt.
/// </summary>
public class GameAPIRequest<ResponseJSON> where ResponseJSON : IResponseJSON
{
	private GameAPIManager apiManager;
	private string action;
	private string method;
	/// <summary>
	/// Kept for the life of the request; the same object is re-stamped and serialized again on
	/// every retry.
	/// </summary>
	private IRequestJSON json;
	/// <summary>
	/// ignoreError changes only the default status branch of HandleError, and dontRetry only the
	/// transport-failure and parse-failure paths.
	/// </summary>
	private bool ignoreError;
	private bool dontRetry;

	public GameAPIRequest(GameAPIManager apiManager, string action, string method, IRequestJSON json, bool ignoreError = false, bool dontRetry = false)
	{
		this.apiManager = apiManager;
		this.action = action;
		this.method = method;
		this.json = json;
		this.ignoreError = ignoreError;
		this.dontRetry = dontRetry;
		this.isError = false;
	}

	/// <summary>
	/// Null until a reply parses. If the first attempt fails and dontRetry is set, it stays null.
	/// </summary>
	public ResponseJSON result{ get; private set; }
	public bool isError{ get; private set; }

	public IEnumerator Send()
	{
		// Runs on every Send, nested retries included, so a token cleared after a 401 is fetched
		// again before the request is rebuilt.
		yield return ValidateAccessToken ();

		// The using block disposes the web request when the coroutine leaves it, including through
		// yield break. Each retry builds its own request.
		using( UnityWebRequest webRequest = CreateWebRequest() )
		{
			yield return new WaitForResponseOrTimeout (webRequest);

			// Three cases share one path: the request never finished, a transport error occurred,
			// or the HTTP code is 400 or more. An HTTP-level 401 lands here, not in HandleError,
			// whose 401 case reads the status field of a parsed body.
			if ( !webRequest.isDone || webRequest.isError || webRequest.responseCode >= 400 )
			{
				Debug.Log("[GameAPIRequest] Error: Timeout" );
				yield return apiManager.error.Open ("TIMEOUT", true, false);

				if ( !dontRetry )
				{
					// Resends through a nested Send, which re-stamps the body and builds a new web
					// request. This coroutine waits for it and then stops.
					yield return Send ();
				}
				// Stops here so the failed response is never parsed, whether or not a retry ran.
				yield break;
			}
				
			// JsonUtility throws on malformed text. The flag moves handling out of the catch
			// block, because C# does not allow yield return inside a try block that has a catch.
			bool occurredException = false;
			try
			{
				// Fields absent from the reply keep their defaults, so an empty object parses with
				// status 0 and passes as success.
				this.result = JsonUtility.FromJson<ResponseJSON>(webRequest.downloadHandler.text);
			}
			catch
			{
				occurredException = true;
			}

			if ( !occurredException )
			{
				string log = "[GameAPIRequest] " + this.method + " " + apiManager.hostURL + this.action + " response: " + webRequest.downloadHandler.text;

				Debug.Log(log);

				if ( Config.DebugMode )
				{
					DebugView.main.LogAPI(log);
				}

				// Status handling runs only after a successful parse, because it reads result.
				yield return HandleError();
			}
			else
			{
				Debug.Log("[GameAPIRequest] Error: JSON Parse Failed");

				if ( Config.DebugMode )
				{
					DebugView.main.LogAPI("[GameAPIRequest] Error: JSON Parse Failed response: " + webRequest.downloadHandler.text);
				}
				// A reply that does not parse gets the same TIMEOUT modal and the same retry rule
				// as a transport failure.
				yield return apiManager.error.Open ("TIMEOUT", true, false);
                if ( !dontRetry )
                {
                    yield return Send();
                }
			}
		}
	}

	/// <summary>
	/// Fetches a token only when none is held. Later requests reuse the stored token until a 401
	/// status clears it.
	/// </summary>
	private IEnumerator ValidateAccessToken()
	{
		if ( string.IsNullOrEmpty(apiManager.accessToken) )
		{
			AccessTokenRequest accessTokenRequest = new AccessTokenRequest (apiManager);
			yield return accessTokenRequest.Send ();

			// The token is stored on the manager, so every request built from it shares the token.
			apiManager.accessToken = accessTokenRequest.result.response.access_token;
		}
	}

	private UnityWebRequest CreateWebRequest()
	{
		// Writes device id, user id, current time and OS into the body before serializing, so each
		// attempt carries its own timestamp.
		this.json.SetRequestBody (apiManager.deviceId, apiManager.userId);

		// JsonUtility writes the public fields of the concrete subclass, including its nested
		// request object. Properties are not written.
		string body = JsonUtility.ToJson (this.json);
		string log = "[GameAPIRequest] " + this.method + " " + apiManager.hostURL + this.action + " request: " + body;

		Debug.Log( log );

		if ( Config.DebugMode )
		{
			DebugView.main.LogAPI(log);
		}

		// The URL is plain concatenation. The host constants end in a slash and actions start
		// without one, so hostURL plus api/user/get gives a path with a single slash.
		UnityWebRequest webRequest = new UnityWebRequest (apiManager.hostURL + action, this.method);
		webRequest.uploadHandler = new UploadHandlerRaw (Encoding.UTF8.GetBytes (body));
		webRequest.downloadHandler = new DownloadHandlerBuffer ();
		webRequest.SetRequestHeader ("Content-Type", "application/json");
		// ValidateAccessToken has already run, so this carries the stored token unless the fetch
		// returned none.
		webRequest.SetRequestHeader ("X-MDF-Authorization", apiManager.accessToken);
		return webRequest;
	}

	/// <summary>
	/// Branches on the status field of the parsed reply, not the HTTP code. Only the ignoreError
	/// path sets isError; the other branches leave it false even when a modal is shown.
	/// </summary>
	private IEnumerator HandleError()
	{
		switch (result.status) {
		// 0 and 1 count as success and need no action.
		case 0:
		case 1:
			break;

		case 401: // Unauthorized

			// アクセストークンの失効
			apiManager.accessToken = null;
			// Clearing the token first makes the nested Send fetch a new token before resending
			// the same body.
			yield return Send();

			break;

		// This status is only logged: no modal, no retry, and isError stays unchanged.
		case 460:

			Debug.Log("[GameAPIRequest] Error 460: " + result.message);

			break;

		case 461: // (isDebug有効で、APIリクエストヘッダーのX-MDF-AuthorizationにSNS IDが送られていない場合)

                Debug.Log("[GameAPIRequest] Error 461: " + result.message);

                // Shows a fixed message instead of the server's, and does not resend.
                yield return apiManager.error.OpenWithRawText("Facebookにログインしなおして下さい", false, false);

                break;

		case 503: // Service Unavailable

			Debug.Log("[GameAPIRequest] Error 503: " + result.message);

			// Shows the server's message as is; no retry follows.
			yield return apiManager.error.OpenWithRawText(result.message, false, false);

			break;

		default:
			
			// 新規ユーザーの場合、認証系のAPIでステータス 404が返ってくることがあります。

			if (ignoreError) {
				// The third modal argument differs from the other branch. isError is set after the
				// modal coroutine finishes, for the caller to check.
				yield return apiManager.error.OpenWithRawText(result.message, false, true);
				isError = true;
			} else {
				Debug.LogError ("[GameAPIRequest] Error " + result.status + ": " + result.message);
				yield return apiManager.error.OpenWithRawText(result.message, false, false);
			}
			break;
		}
	}
}
