/*
 * Modal for a rewarded video ad. Open asks the server for the ad status, shows how many plays
 * remain today, and waits until the modal closes. The OK handler checks the remaining count and
 * the ad SDK's readiness, plays the video with game audio muted, and on success requests the
 * reward and closes. adId and canPlay carry the status from Open to the OK handler, so the handler
 * relies on Open having finished.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MovieModal : IModal
{
	/// <summary>
	/// Server id of the ad entry this modal uses.
	/// </summary>
	private const int AD_SETTING = 2;
	[SerializeField]
	private Text restPlayCountText;
	[Header("Text")]
	[SerializeField]
	private Text content, restWatchCount, movieBtn, warning, cancelBtn;
	private int adId;
	private bool canPlay;
	private Transform parent;
	private GameManager gameManager;
	private IButtonView buttonView;

	public IEnumerator Open (Transform parent, GameManager gameManager, IButtonView buttonView)
	{
		this.parent = parent;
		this.gameManager = gameManager;
		this.buttonView = buttonView;

		var loading = gameManager.modal.CreateLoading();
		loading.Open(parent, false);

		var loader = gameManager.api.Post(new AdStatusRequestJSON());
		yield return loader.Send();

		// SingleOrDefault yields null when no entry matches and throws if several match.
		var ad = loader.result.response.ads.Where(tmpAd => tmpAd.id == AD_SETTING).SingleOrDefault();

		if (ad != null)
		{
			adId = AD_SETTING;
			var limitCount = ad.limit_count;
			var todayCount = ad.today_count;
			// For example, a limit of 5 with 3 watched today leaves 2, so playing is allowed; 0 or
			// less blocks it.
			var restCount = limitCount - todayCount;
			canPlay = restCount > 0;

			gameManager.text.SetRawText(restPlayCountText, restCount + "回", 24);
		}
		else
		{
			// adId 0 marks the status as unavailable, and this makes the OK handler return without
			// doing anything.
			adId = 0;

			yield return gameManager.modal.CreateAlert().OpenWithRawText(parent, "動画の取得に失敗しました\nしばらくたってからもう一度お試しください");
			loading.Close();
			StartCoroutine(Hide(true));
			yield break;
		}
		loading.Close ();
		transform.SetParent(parent, false);
		yield return Show();
		yield return new WaitWhile(() => isOpening);
	}

	public void OnClickOKBtn ()
	{
		StartCoroutine(OnClickOKBtnInternal());
	}

	public IEnumerator OnClickOKBtnInternal ()
	{
		if(adId == 0)
		{
			yield break;
		}

		var loading = gameManager.modal.CreateLoading();
		loading.Open(parent, false);

		if (!canPlay)
		{
			yield return gameManager.modal.CreateAlert().OpenWithRawText(parent, "視聴回数が残っていません\n明日までお待ちください");
			loading.Close();
			yield break;
		}

		var adSDK = gameManager.ad.GetSDK(adId);
		if (adSDK == null)
		{
			yield return gameManager.modal.CreateAlert().OpenWithRawText(parent, "動画の取得に失敗しました\nしばらくたってからもう一度お試しください");
			loading.Close();
			yield break;
		}

		if (adSDK.canPlay == true)
		{
			gameManager.audio.mute = true;
			// Audio is muted only while the video plays, and the screen is put back to portrait
			// afterwards.
			yield return adSDK.ShowRewardedVideo();
			gameManager.audio.mute = false;
			Screen.orientation = ScreenOrientation.Portrait;
		}
		else
		{
			yield return gameManager.modal.CreateAlert().OpenWithRawText(parent, "動画の準備に時間がかかってます\nしばらくたってからもう一度お試しください");
			loading.Close();
			yield break;
		}
		// success is read from the SDK only after the video has finished.
		if (adSDK.success)
		{
			gameManager.analytics.TrackAdCampaignEvent();
			var loader = gameManager.api.Post(new AdRewardRequestJSON(adId, false));
			yield return loader.Send();
			// Marks the button view's info icon, then confirms the item with an alert before
			// closing.
			buttonView.ShowInfoIcon(true);
			yield return gameManager.modal.CreateAlert().OpenWithRawText(parent, "アイテムを取得しました\n確認してください");
			StartCoroutine(Hide(true));
			loading.Close();
		}
		else
		{
			yield return gameManager.modal.CreateAlert().OpenWithRawText(parent, "動画の再生に失敗しました\nしばらくたってからもう一度お試しください");
			loading.Close();
		}
	}

	public void OnClickCancelBtn ()
	{
		StartCoroutine(Hide(true));
	}
}
