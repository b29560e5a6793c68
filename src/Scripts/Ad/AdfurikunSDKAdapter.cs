/*
 * Drives Adfurikun rewarded video from a scene component. Init prepares the SDK and resets the
 * flags, and SetObject names this object as the callback source. MovieRewardCallback turns SDK
 * status codes into canPlay, success and isEnd, which ShowRewardedVideo waits on.
 */
using System.Collections;
using UnityEngine;

public class AdfurikunSDKAdapter : MonoBehaviour, IRewardedVideoOperation {

	[SerializeField]
	private AdfurikunMovieRewardUtility adfuri;

	private bool isPlaying;

	public bool canPlay { get; private set; }

	public bool success { get; private set; }

	public bool isEnd { get; private set; }

	public void Init() {
		adfuri.initializeMovieReward();

		canPlay = false;
		success = false;
		isEnd = false;
		isPlaying = false;
	}

	public void SetObject() {
		adfuri.setMovieRewardSrcObject(gameObject);
	}

	#region RewardVideo

	public IEnumerator ShowRewardedVideo() {
		success = false;

		if (!canPlay) {
			yield break;
		}

		isEnd = false;
		isPlaying = false;
		adfuri.playMovieReward();
		// If PREPARE_PLAY has not arrived within 10 seconds, WaitForTimeout ends the wait with
		// success false.
		StartCoroutine(WaitForTimeout());
		// FINISHED_PLAY sets success, but the wait ends only on CLOSE_AD, END_FAILURE or the
		// timeout.
		yield return new WaitUntil(() => isEnd);
	}

	private IEnumerator WaitForTimeout() {
		yield return new WaitForSeconds(10f);

		if (!isPlaying) {
			success = false;
			isEnd = true;
			Debug.Log("動画再生タイムアウト");
		}
	}

	private void MovieRewardCallback(System.Collections.ArrayList vars) {
		// vars holds the status, the app id and the ad network key, in that order.
		var status = (AdfurikunMovieRewardUtility.ADF_MovieStatus)vars[0];
		var appId = (string)vars[1];
		var adnetworkKey = (string)vars[2];

		switch (status) {
			case AdfurikunMovieRewardUtility.ADF_MovieStatus.PREPARE_SUCCESS:
				canPlay = true;
				Debug.Log("準備完了");
				break;
			case AdfurikunMovieRewardUtility.ADF_MovieStatus.PREPARE_PLAY:
				isEnd = false;
				isPlaying = true;
				Debug.Log("再生開始");
				break;
			case AdfurikunMovieRewardUtility.ADF_MovieStatus.FINISHED_PLAY:
				Debug.Log("再生完了");
				canPlay = false;
				success = true;
				break;
			case AdfurikunMovieRewardUtility.ADF_MovieStatus.END_FAILURE:
				success = false;
				isEnd = true;
				Debug.Log("再生失敗");
				break;
			case AdfurikunMovieRewardUtility.ADF_MovieStatus.CLOSE_AD:
				isEnd = true;
				Debug.Log("動画を閉じた");
				break;
			default:
				break;
		}
	}

	#endregion RewardVideo

}
