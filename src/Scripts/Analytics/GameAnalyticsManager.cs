using UnityEngine;

/// <summary>
/// Forwards each game event to AppsFlyer. The Google Analytics adapter is built in Init but
/// receives no events.
/// </summary>
public class GameAnalyticsManager : MonoBehaviour {

	[SerializeField]
	private GoogleAnalyticsV4 googleAnalytics;

	// 2018.12.3(2.2.1)段階ではまだ未使用
	private GoogleAnalyticsSDKAdapter googleAnalyticsSDK;
	private AppsFlyerSDKAdapter appsFlyerSDK;

	#region Public Methods

	/// <summary>
	/// Must run before any Track method, because each one dereferences appsFlyerSDK.
	/// </summary>
	public void Init() {
		googleAnalyticsSDK = new GoogleAnalyticsSDKAdapter(googleAnalytics);
		appsFlyerSDK = new AppsFlyerSDKAdapter();
	}

	/// <summary>
	/// 購入イベント.
	/// </summary>
	/// <param name="transaction">Transaction.</param>
	public void TrackPurchasingEvent(UnprocessedReceiptList.Transaction transaction) {
		// The transaction is passed through untouched. The adapter sends productId, price as text
		// and currencyCode.
		appsFlyerSDK.TrackPurchasingEvent(transaction);
	}

	/// <summary>
	/// ログインイベント.
	/// </summary>
	public void TrackLoginEvent() {
		appsFlyerSDK.TrackLoginEvent();
	}

	/// <summary>
	/// チュートリアル終了.
	/// </summary>
	public void TrackTutorialEvent() {
		appsFlyerSDK.TrackTutorialEvent();
	}

	/// <summary>
	/// ブーストアイテム.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void TrackBoostItemEvent(int id) {
		// The id becomes part of the event name, so id 3 is sent as "BoostItem_3" and each id
		// counts as a separate event.
		appsFlyerSDK.TrackBoostItemEvent(id);
	}

	/// <summary>
	/// パズルプレイ.
	/// </summary>
	/// <param name="stageName">Stage name.</param>
	public void TrackPuzzlePlayEvent(string stageName) {
		// The stage name goes in a "Stage" parameter, so all stages share one "PuzzlePlay" event.
		appsFlyerSDK.TrackPuzzlePlayEvent(stageName);
	}

	/// <summary>
	/// パズルアイテム.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void TrackPuzzleItemEvent(int id) {
		appsFlyerSDK.TrackPuzzleItemEvent(id);
	}

	/// <summary>
	/// コンティニュー.
	/// </summary>
	/// <param name="stageName">Stage name.</param>
	public void TrackContinueEvent(string stageName) {
		appsFlyerSDK.TrackContinueEvent(stageName);
	}

	/// <summary>
	/// ショップを開く.
	/// </summary>
	public void TrackShoppingEvent() {
		appsFlyerSDK.TrackShoppingEvent();
	}

	/// <summary>
	/// フレンドへお願い.
	/// </summary>
	public void TrackHeartRequestEvent() {
		appsFlyerSDK.TrackHeartRequestEvent();
	}

	/// <summary>
	/// フレンドへの応対.
	/// </summary>
	public void TrackHeartSendEvent() {
		appsFlyerSDK.TrackHeartSendEvent();
	}

	/// <summary>
	/// ガチャを引く.
	/// </summary>
	/// <param name="shot">Shot.</param>
	public void TrackGachaEvent(int shot) {
		// Sent as one event per count, so a shot of 10 is sent as "RollGacha_10".
		appsFlyerSDK.TrackGachaEvent(shot);
	}

	/// <summary>
	/// 広告視聴キャンペーン.
	/// </summary>
	public void TrackAdCampaignEvent() {
		appsFlyerSDK.TrackAdCampaignEvent();
	}

	/// <summary>
	/// 広告視聴(ブーストアイテム)
	/// </summary>
	public void TrackAdBoostItemEvent() {
		appsFlyerSDK.TrackAdBoostItemEvent();
	}

	/// <summary>
	/// 広告視聴(コンティニュー)
	/// </summary>
	public void TrackAdContinueEvent() {
		appsFlyerSDK.TrackAdContinueEvent();
	}

	/// <summary>
	/// 広告視聴(ハート回復)
	/// </summary>
	public void TrackAdHeartRecoverEvent() {
		appsFlyerSDK.TrackAdHeartRecoverEvent();
	}

	/// <summary>
	/// ポップアップ広告視聴
	/// </summary>
	public void TrackPopupClickEvent() {
		appsFlyerSDK.TrackPopupClickEvent();
	}

	#endregion Public Methods
}
