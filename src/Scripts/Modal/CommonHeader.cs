/*
 * Keeps the header's heart, stone and drop counters current, refreshing them once in Init and then
 * every real-time second, and opens the heart recovery, stone shop and option modals under the
 * parent given to Init. Each refresh also keeps the heart recovery notification in step,
 * cancelling or scheduling it only when the displayed heart count differs from the previous
 * refresh. After the option modal closes, the user record is fetched again and sent back with the
 * current push token setting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CommonHeader : MonoBehaviour {
	private const int HEART_MAX_COUNT = 5;
	private const int HEART_DISPLAY_LIMIT = 9;
	private const int STONE_DISPLAY_LIMIT = 999;
	private const int DROP_DISPLAY_LIMIT = 999999;

	[SerializeField] private Text heartCounter;
	[SerializeField] private Text stoneCounter;
	[SerializeField] private Text dropCounter;
	[SerializeField] private GameObject stoneSaleObject;

	[Header("Prefab")]
	[SerializeField] private GameObject heartRecoverModalPrefab;
	[SerializeField] private GameObject stoneShopModalPrefab;
	[SerializeField] private GameObject optionModalPrefab;

	private Transform parent;
	private GameManager gameManager;
	private IButtonView buttonView;

	private HeartRecoverModal heartRecoverModal;

	/// <summary>
	/// Heart count seen on the previous refresh, stored after clamping to HEART_DISPLAY_LIMIT, so
	/// notification calls happen only when the count changes.
	/// </summary>
	private int last_heart_count;

	/// <summary>Init。</summary>
	[System.Obsolete] public void Init() {
	}

	/// <summary>
	/// Must be called before any button handler; each call starts another once-per-second refresh
	/// loop.
	/// </summary>
	public void Init(Transform parent, GameManager gameManager, IButtonView buttonView = null) {
		this.parent = parent;
		this.gameManager = gameManager;
		this.buttonView = buttonView;

		this.stoneSaleObject.SetActive(false);

		// Seeded with the current value so the first SetCounter does not schedule or cancel a
		// notification for an unchanged count below the display limit.
		this.last_heart_count = gameManager.data.heart;
		this.SetCounter();
		this.StartCoroutine(this.UpdatePerSecond());
	}

	private void SetCounter() {
		int heart = gameManager.data.heart;
		if (heart >= HEART_DISPLAY_LIMIT) {
			heart = HEART_DISPLAY_LIMIT;
		}

		this.heartCounter.text = heart.ToString();

		// At 5 or more hearts the count turns yellow, and a change to such a count cancels the
		// pending recovery notification. Below 5 a change schedules one: dropping from 4 to 3
		// passes 4 as the first argument.
		if (heart >= HEART_MAX_COUNT) {
			// 通知処理.
			this.heartCounter.text = heart.ToString().ChangeColor("#f9ff56");
			if (this.last_heart_count != heart) {
				// 通知削除.
				gameManager.notification.CancelHeartRecovery();
			}
		}
		else {
			// 通知追加.
			if (this.last_heart_count != heart) {
				gameManager.notification.ScheduleHeartRecovery((heart + 1), "体力回復", "ハートがMAXになったよ♪", string.Empty);
			}
		}

		this.stoneCounter.text = this.GetFormattedCount(gameManager.data.stone, STONE_DISPLAY_LIMIT);
		this.dropCounter.text = this.GetFormattedCount(gameManager.data.drop, DROP_DISPLAY_LIMIT);

		this.last_heart_count = heart;
	}

	/// <summary>
	/// Counts below the limit get thousands separators, so 12345 drops gives "12,345". A count
	/// equal to or above the limit shows "+limit" in yellow, so 1200 stones gives "+999".
	/// </summary>
	private string GetFormattedCount(int count, int limit) {
		string formattedCount = Mathf.Min(count, limit).ToString("#,0");
		if (count >= limit) {
			return ("+" + limit).ChangeColor("#f9ff56");
		}
		else {
			return formattedCount;
		}
	}
	
	/// <summary>1秒毎に文字を更新する。</summary>
	private IEnumerator UpdatePerSecond() {
		while (true) {
			// Waits in real time, so the refresh keeps its pace when Time.timeScale changes.
			yield return new WaitForSecondsRealtime(1.0f);
			this.SetCounter();
		}
	}

	public void OnClickHeartRecoverButton() {
		this.StartCoroutine(this.OnClickHeartRecoverButtonInternal());
	}

	private IEnumerator OnClickHeartRecoverButtonInternal() {
		this.heartRecoverModal = Instantiate(this.heartRecoverModalPrefab).GetComponent<HeartRecoverModal>();
		this.heartRecoverModal.Init(this.gameManager, this.buttonView);

		yield return this.heartRecoverModal.Open(this.parent);
	}

	public void OnClickStoneButton() {
		this.StartCoroutine(this.OnClickStoneButtonInternal());
	}

	private IEnumerator OnClickStoneButtonInternal() {
		yield return Instantiate(this.stoneShopModalPrefab).GetComponent<StoneShopModal>().Open(this.parent, this.gameManager);
	}

	public void OnClickOptionButton() {
		this.StartCoroutine(this.OnClickOptionButtonInternal());
	}

	private IEnumerator OnClickOptionButtonInternal() {
		yield return Instantiate(this.optionModalPrefab).GetComponent<OptionModal>().Open(this.parent, this.gameManager);

		// ユーザー情報を更新.
		GameAPIRequest<UserGetResponseJSON> _request = gameManager.api.Post(new UserGetRequestJSON());
		// The user record is fetched so that its name and profile can be sent back unchanged along
		// with the new push setting.
		yield return _request.Send();

		// SNS連携状態を更新.
		if (gameManager.sns.IsLoggedIn()) {
			UserEditRequestWithSnsAccountJSON json = new UserEditRequestWithSnsAccountJSON(_request.result.response.name, _request.result.response.profile);
			// プッシュ通知設定.
			if (gameManager.saveData.Notification) {
				// An empty push token is sent whenever notifications are turned off in save data.
				json.SetPushToken(gameManager.notification.token);
			}
			else {
				json.SetPushToken(string.Empty);
			}
			json.SetFacebookAccount(gameManager.sns.GetUserId(), gameManager.sns.GetAccessToken());
			GameAPIRequest<UserEditResponseJSON> request = gameManager.api.Post(json);
			yield return request.Send();
		}
		else {
			// プッシュ通知設定.
			UserEditRequestJSON json = new UserEditRequestJSON(_request.result.response.name, _request.result.response.profile);
			if (gameManager.saveData.Notification) {
				json.SetPushToken(gameManager.notification.token);
			}
			else {
				json.SetPushToken(string.Empty);
			}
			GameAPIRequest<UserEditResponseJSON> request = gameManager.api.Post(json);
			yield return request.Send();
		}
	}
}
