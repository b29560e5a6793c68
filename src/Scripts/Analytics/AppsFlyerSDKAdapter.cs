using UnityEngine;
using System.Collections.Generic;

public class AppsFlyerSDKAdapter {

	private const string AppsFlyerKey = "YOUR_APPSFLYER_DEV_KEY";

	public AppsFlyerSDKAdapter() {
		AppsFlyer.setAppsFlyerKey(AppsFlyerKey);
#if UNITY_IOS
		AppsFlyer.setAppID("YOUR_APPSFLYER_APP_ID");
#else
		AppsFlyer.setAppID("YOUR_APPSFLYER_APP_ID");
#endif
		AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks");

	}

	/// <summary>
	/// 購入イベント.
	/// </summary>
	/// <param name="transaction">Transaction.</param>
	public void TrackPurchasingEvent(UnprocessedReceiptList.Transaction transaction) {
		var content = new Dictionary<string, string>();
		content.Add(AFInAppEvents.CONTENT_ID, transaction.productId);
		content.Add(AFInAppEvents.REVENUE, transaction.price.ToString());
		content.Add(AFInAppEvents.CURRENCY, transaction.currencyCode);
		AppsFlyer.trackRichEvent(AFInAppEvents.PURCHASE, content);
	}

	/// <summary>
	/// ログインイベント.
	/// </summary>
	public void TrackLoginEvent() {
		var content = new Dictionary<string, string>();
		AppsFlyer.trackRichEvent("Login", content);
	}

	/// <summary>
	/// チュートリアル終了.
	/// </summary>
	public void TrackTutorialEvent() {
		var content = new Dictionary<string, string>();
		AppsFlyer.trackRichEvent("TutorialComplete", content);
	}

	/// <summary>
	/// ブーストアイテム.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void TrackBoostItemEvent(int id) {
		var content = new Dictionary<string, string>();
		AppsFlyer.trackRichEvent("BoostItem_" + id, content);
	}

	/// <summary>
	/// パズルプレイ.
	/// </summary>
	/// <param name="stageName">Stage name.</param>
	public void TrackPuzzlePlayEvent(string stageName) {
		var content = new Dictionary<string, string>();
		content.Add("Stage", stageName);
		AppsFlyer.trackRichEvent("PuzzlePlay", content);
	}

	/// <summary>
	/// パズルアイテム.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void TrackPuzzleItemEvent(int id) {
		var content = new Dictionary<string, string> ();
		AppsFlyer.trackRichEvent("PuzzleItem_" + id, content);
	}

	/// <summary>
	/// コンティニュー.
	/// </summary>
	/// <param name="stageName">Stage name.</param>
	public void TrackContinueEvent(string stageName) {
		var content = new Dictionary<string, string>();
		content.Add("Stage", stageName);
		AppsFlyer.trackRichEvent("Continue", content);
	}

	/// <summary>
	/// ショップを開く.
	/// </summary>
	public void TrackShoppingEvent() {
		var content = new Dictionary<string, string>();
		AppsFlyer.trackRichEvent("Shopping", content);
	}


	/// <summary>
	/// フレンドへお願い.
	/// </summary>
	public void TrackHeartRequestEvent() {
		var content = new Dictionary<string, string>();
		AppsFlyer.trackRichEvent("HeartRequest", content);
	}

	/// <summary>
	/// フレンドへの応対.
	/// </summary>
	public void TrackHeartSendEvent() {
		var content = new Dictionary<string, string>();
		AppsFlyer.trackRichEvent("HeartSend", content);
	}

	/// <summary>
	/// ガチャを引く.
	/// </summary>
	/// <param name="shot">Shot.</param>
	public void TrackGachaEvent(int shot) {
		var content = new Dictionary<string, string>();
		AppsFlyer.trackRichEvent("RollGacha_" + shot, content);
	}

	/// <summary>
	/// 広告視聴キャンペーン.
	/// </summary>
	public void TrackAdCampaignEvent() {
		var content = new Dictionary<string, string>();
		AppsFlyer.trackRichEvent("Ad_Campaign", content);
	}

	/// <summary>
	/// 広告視聴(ブーストアイテム)
	/// </summary>
	public void TrackAdBoostItemEvent() {
		var content = new Dictionary<string, string>();
		AppsFlyer.trackRichEvent("Ad_BoostItem", content);
	}

	/// <summary>
	/// 広告視聴(コンティニュー)
	/// </summary>
	public void TrackAdContinueEvent() {
		var content = new Dictionary<string, string>();
		AppsFlyer.trackRichEvent("Ad_Continue", content);
	}

	/// <summary>
	/// 広告視聴(ハート回復)
	/// </summary>
	public void TrackAdHeartRecoverEvent() {
		var content = new Dictionary<string, string>();
		AppsFlyer.trackRichEvent("Ad_HeartRecover", content);
	}

	/// <summary>
	/// ポップアップ広告視聴
	/// </summary>
	public void TrackPopupClickEvent() {
		var content = new Dictionary<string, string>();
		AppsFlyer.trackRichEvent("PopupClick", content);
	}
}
