/*
 * Options dialog that copies the saved BGM, sound-effect and notification flags into its toggles,
 * writes toggle changes back, and opens child modals (profile, news, campaign list, help, SNS
 * login) under the same parent it was opened with. Open must run first, because it stores the
 * parent and gameManager that every button handler reads. The login button runs a coroutine that
 * fetches the current user and links or unlinks the SNS account through a confirm or login modal.
 * It then posts the edited user with the push token, re-reads the user and refreshes the login
 * label. Open itself completes only after the dialog is hidden again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class OptionModal : IModal
{
	// INSPECTOR
	// ================================================================
	[SerializeField]
	private Toggle bgmToggle;

	[SerializeField]
	private Toggle seToggle;

	[SerializeField]
	private Toggle notificationToggle;


	[Header("Localization")]
	[SerializeField]
	private Text titleText;

	[SerializeField]
	private Text bgmText;

	[SerializeField]
	private Text seText;

	[SerializeField]
	private Text notificationText;

	[SerializeField]
	private Text profileText;

	[SerializeField]
	private Text newsText;

	[SerializeField]
	private Text campaignText;

	[SerializeField]
	private Text howToPlayText;

	[SerializeField]
	private Text loginText;

	[SerializeField]
	private Text helpText;

	[SerializeField]
	private Text cacheClearText;

	[SerializeField]
	private Text backToTitleText;

	[SerializeField]
	private Text closeButtonText;


	[Header("Prefab")]
	[SerializeField]
	private GameObject userProfileModalPrefab;

	[SerializeField]
	private GameObject campaignListModalPrefab;

	[SerializeField]
	private GameObject newsModalPrefab;

	[SerializeField]
	private GameObject helpModalPrefab;

	[SerializeField]
	private GameObject facebookLoginModalPrefab;


	// DATA
	// ================================================================
	private Transform parent;
	private GameManager gameManager;


	// PUBLIC
	// ================================================================
	public IEnumerator Open(Transform parent, GameManager gameManager)
	{
		// Both fields are stored before the toggles are assigned, because setting Toggle.isOn
		// raises onValueChanged when the value differs, and any handler reached that way reads
		// this.gameManager.
		this.parent = parent;
		this.gameManager = gameManager;

		transform.SetParent(parent, false);

		bgmToggle.isOn = gameManager.saveData.BGM;
		seToggle.isOn = gameManager.saveData.SE;
		notificationToggle.isOn = gameManager.saveData.Notification;

		// The label names the action the button will take: LOGOUT while an SNS session exists,
		// LOGIN otherwise; LoginProcess recomputes it when it finishes.
		gameManager.text.SetText(loginText, gameManager.sns.IsLoggedIn() ? "LOGOUT" : "LOGIN");

		yield return Show();
		// The caller yielding on Open resumes only once isOpening turns false, that is, after the
		// user closes the dialog.
		yield return new WaitWhile(() => isOpening);
	}

	/// <summary>
	/// Asks for confirmation first; on OK it waits 0.25 s of scaled game time before switching to
	/// the title scene, and on cancel it does nothing.
	/// </summary>
	private IEnumerator ChangeTitleSceneAfterSeconds()
	{
		ConfirmModalContainer confirm = gameManager.modal.CreateConfirm();
		yield return confirm.OpenWithRawText(parent, "タイトル画面へ戻りますか？");

		if (confirm.isOK)
		{
			yield return new WaitForSeconds(0.25f);

			gameManager.scene.ChangeScene(GameSceneName.Title);
		}
	}

	/// <summary>
	/// The user is fetched first because the edit request is built from the name and profile the
	/// server just returned, so they are re-sent unchanged alongside the SNS and push-token fields.
	/// </summary>
	private IEnumerator LoginProcess()
	{
		LoadingModal _loading = gameManager.modal.CreateLoading();
		_loading.Open(parent, false);

		GameAPIRequest<UserGetResponseJSON> _request = gameManager.api.Post(new UserGetRequestJSON());
		yield return _request.Send();
		UserEditRequestWithSnsAccountJSON _requestUserEditWithSns = new UserEditRequestWithSnsAccountJSON(
			_request.result.response.name, 
			_request.result.response.profile
		);

        // 通知設定ならPushトークンを入力
        if (gameManager.saveData.Notification)
        {
            _requestUserEditWithSns.SetPushToken(gameManager.notification.token);
        }
        else
        {
            _requestUserEditWithSns.SetPushToken(string.Empty); // 通知停止
        }

		// ログイン中ならログアウト
		if(gameManager.sns.IsLoggedIn())
		{
			// Cancelling closes the loading overlay and ends here without posting anything;
			// confirming clears the SNS link in the request and ends the local SNS session before
			// the alert is shown.
			ConfirmModalContainer confirm = gameManager.modal.CreateConfirm();
			yield return confirm.OpenWithRawText(parent, "ログインを解除しますか？");

			if (confirm.isOK)
			{
				_requestUserEditWithSns.LogoutSnsAccount();

				gameManager.sns.Logout();

				AlertModal alert = gameManager.modal.CreateAlert();
				yield return alert.OpenWithRawText(parent, "ログアウトしました。");
			}
			else
			{
				_loading.Close();

				yield break;
			}
		}
		else
		{
			var login = Instantiate(facebookLoginModalPrefab).GetComponent<FacebookLoginModal>();
			yield return login.Open(parent, gameManager);

			// SNS credentials are attached only if a session exists after the login modal returns;
			// if the user backed out, the edit still posts with only name, profile and push token.
			if (gameManager.sns.IsLoggedIn())
			{
				_requestUserEditWithSns.SetFacebookAccount(gameManager.sns.GetUserId(), gameManager.sns.GetAccessToken());
			}
		}

		// Reached after a confirmed logout or any login attempt; the follow-up user fetch
		// refreshes gameManager.data with what the server now returns.
		GameAPIRequest<UserEditResponseJSON> _userEdit = gameManager.api.Post(_requestUserEditWithSns);
		yield return _userEdit.Send();

		GameAPIRequest<UserGetResponseJSON> _userGetRequest = gameManager.api.Post(new UserGetRequestJSON());
		yield return _userGetRequest.Send();
		gameManager.data.Apply(_userGetRequest.result);

		gameManager.text.SetText(loginText, gameManager.sns.IsLoggedIn() ? "LOGOUT" : "LOGIN");

		_loading.Close();
	}


	// BUTTON ACTIONS
	// ================================================================
	public void ToggleBGM(bool value)
	{
		// Keeps save data and the audio controller in step; Open reads the save-data value to set
		// the toggle the next time the dialog opens.
		gameManager.saveData.BGM = value;
		gameManager.audio.BGM = value;
	}

	public void ToggleSE(bool value)
	{
		gameManager.saveData.SE = value;
		gameManager.audio.SE = value;
	}

	public void ToggleNotification(bool value)
	{
		// Unlike the sound toggles, only notification.isOn is written here; saveData.Notification,
		// which Open and LoginProcess read, is not set by this class.
		gameManager.notification.isOn = value;
	}

	public void OnClickProfileButton()
	{
		// Each click handler starts its coroutine on this dialog, so the child modal's nested Open
		// stops if this object is deactivated or destroyed.
		StartCoroutine(OnClickProfileButtonInternal());
	}

	private IEnumerator OnClickProfileButtonInternal()
	{
		var modal = Instantiate(userProfileModalPrefab).GetComponent<UserProfileModal>();
		yield return modal.Open(parent, gameManager);
	}
	
	public void OnClickNewsButton()
	{
		StartCoroutine(OnClickNewsButtonInternal());
	}

	private IEnumerator OnClickNewsButtonInternal()
	{
		var modal = Instantiate(newsModalPrefab).GetComponent<NewsModal>();
		yield return modal.Open(parent, gameManager, false, null);
	}

	public void OnClickCampaignButton()
	{
		StartCoroutine(OnClickCampaignButtonInternal());
	}

	private IEnumerator OnClickCampaignButtonInternal()
	{
		var modal = Instantiate(campaignListModalPrefab).GetComponent<CampaignListModal>();
		yield return modal.Open(parent, gameManager, false);
	}

	public void OnClickLoginButton()
	{
		StartCoroutine(LoginProcess());
	}

	public void OnClickHelpButton()
	{
		StartCoroutine(OnClickHelpButtonInternal());
	}

	private IEnumerator OnClickHelpButtonInternal()
	{
		var modal = Instantiate(helpModalPrefab).GetComponent<HelpModal>();
		// HelpModal takes gameManager through an Init call that returns the modal, then Open
		// receives only the parent.
		yield return modal.Init(gameManager).Open(parent);
	}



	public void OnClickBackToTitleButton()
	{
		StartCoroutine(ChangeTitleSceneAfterSeconds());
	}

	public void OnClickCloseButton()
	{
		// Open's WaitWhile on isOpening is what waits for this Hide to finish the dialog.
		StartCoroutine(Hide());
	}
}
