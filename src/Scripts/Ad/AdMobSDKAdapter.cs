/*
 * Wraps the AdMob rewarded video singleton and a 300x250 banner behind IRewardedVideoOperation.
 * The constructor subscribes to the video events and requests the first ad. The load callbacks set
 * canPlay, the reward callback sets success, and closing the ad or leaving the app requests the
 * next ad and clears canPlay. ShowRewardedVideo relies on those callbacks to end its wait.
 */
using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdMobSDKAdapter : IRewardedVideoOperation {

	private const string RectangleViewUnitId = "";
	private const string RewardedVideoUnitId = "YOUR_ADMOB_REWARDED_VIDEO_UNIT_ID";

	private BannerView rectangleView;
	private RewardBasedVideoAd rewardBasedVideoAd;

	private bool isRectangleViewLoaded;

	public AdMobSDKAdapter() {
		rewardBasedVideoAd = RewardBasedVideoAd.Instance;

		rewardBasedVideoAd.OnAdLoaded += OnVideoLoaded;
		rewardBasedVideoAd.OnAdFailedToLoad += OnVideoFailedToLoad;
		rewardBasedVideoAd.OnAdStarted += OnVideoStarted;
		rewardBasedVideoAd.OnAdOpening += OnVideoOpening;
		rewardBasedVideoAd.OnAdClosed += OnVideoClosed;
		rewardBasedVideoAd.OnAdRewarded += OnVideoRewarded;
		rewardBasedVideoAd.OnAdLeavingApplication += OnVideoLeavingApplication;

		// Requests are built with a test device entry, and the closed and leaving callbacks
		// rebuild the same kind of request.
		AdRequest videoRequest = new AdRequest.Builder().AddTestDevice("SIMULATOR").Build();
		rewardBasedVideoAd.LoadAd(videoRequest, RewardedVideoUnitId);
	}

	public bool canPlay { get; private set; }

	public bool success { get; private set; }

	public bool isEnd { get; private set; }

	/// <summary>
	/// Clears canPlay and success but leaves isEnd alone; canPlay turns true again only when
	/// OnVideoLoaded fires.
	/// </summary>
	public void Init() {
		canPlay = false;
		success = false;
	}

	public void ShowRectangle300x250() {
		// The first call only creates and loads the banner. A later call, made after
		// OnRectangleLoaded has set the flag, is what shows it.
		if (isRectangleViewLoaded) {
			rectangleView.Show();
		} else {
			rectangleView = new BannerView(RectangleViewUnitId, AdSize.MediumRectangle, AdPosition.Bottom);
			rectangleView.OnAdLoaded += OnRectangleLoaded;

			AdRequest adRequest = new AdRequest.Builder().AddTestDevice("SIMULATOR").Build();
			rectangleView.LoadAd(adRequest);
		}
	}

	private void OnRectangleLoaded(object sender, System.EventArgs args) {
		isRectangleViewLoaded = true;
	}

	public void HideRectangle300x250() {
		rectangleView.Hide();
	}

	/// <summary>
	/// Returns at once with success false when no ad is ready. Otherwise it shows the ad if loaded
	/// and waits until the closed, leaving or failed-load callback clears canPlay. By then success
	/// tells whether OnVideoRewarded fired.
	/// </summary>
	public IEnumerator ShowRewardedVideo() {
		success = false;

		if (!canPlay) {
			yield break;
		}

		if (rewardBasedVideoAd.IsLoaded()) {
			rewardBasedVideoAd.Show();
		}
		yield return new WaitWhile(() => canPlay);
	}

	#region Callback

	private void OnVideoLoaded(object sender, System.EventArgs args) {
		Debug.Log("RewardBasedVideoAd AdLoaded");
		canPlay = true;
	}

	private void OnVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
		Debug.Log("RewardBasedVideoAd FailedToLoad");
		canPlay = false;
	}

	private void OnVideoStarted(object sender, System.EventArgs args) {
		Debug.Log("RewardBasedVideoAd AdStarted");
		success = false;
	}

	private void OnVideoOpening(object sender, System.EventArgs args) {
		Debug.Log("RewardBasedVideoAd AdOpening");

	}

	private void OnVideoClosed(object sender, System.EventArgs args) {
		Debug.Log("RewardBasedVideoAd AdClosed");
		// Requests the next video so OnVideoLoaded can set canPlay again for a later show.
		rewardBasedVideoAd.LoadAd(new AdRequest.Builder().AddTestDevice("SIMULATOR").Build(), RewardedVideoUnitId);
		canPlay = false;
	}

	private void OnVideoRewarded(object sender, Reward args) {
		Debug.Log("RewardBasedVideoAd AdRewarded");
		success = true;
	}

	private void OnVideoLeavingApplication(object sender, System.EventArgs args) {
		Debug.Log("RewardBasedVideoAd AdLeavingApplication");
		rewardBasedVideoAd.LoadAd(new AdRequest.Builder().AddTestDevice("SIMULATOR").Build(), RewardedVideoUnitId);
		canPlay = false;
	}

	#endregion Callback
}
