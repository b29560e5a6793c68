/*
 * Shows and edits the player's own profile. Open fetches the user and applies it to
 * gameManager.data, downloads the thumbnail and garden screenshot, and fills the texts behind a
 * loading overlay. Only after all that does it parent itself and show. The name and message edits
 * each open a form modal and post a user edit carrying both cached strings, using the SNS variant
 * while a session exists. A cached value changes only from the server's response, and Open must
 * run first because every handler reads gameManager, parent and the cached strings.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections;

public class UserProfileModal : IModal
{
	// INSPECTOR
	// ================================================================
	[SerializeField]
	private GameObject formModalContainerPrefab;

	[SerializeField]
	private RawImage thumbnail;

	[SerializeField]
	private Text nameText;

	[SerializeField]
	private Text messageText;

	[SerializeField]
	private RawImage gardenImage;

	[SerializeField]
	private Text followCounter;

	[SerializeField]
	private Text followerCounter;

	[Header("Localization")]
	[SerializeField]
	private Text titleText;

	[SerializeField]
	private Text stageProgressText;

	[SerializeField]
	private Text messageTitleText;

	[SerializeField]
	private Text gardenTitleText;

	[SerializeField]
	private Text followTitleText;

	[SerializeField]
	private Text followerTitleText;

	[SerializeField]
	private Text closeButtonText;


	// DATA
	// ================================================================
	private GameManager gameManager;

	private Transform parent;

	/// <summary>
	/// Cached from the last server response; each edit re-sends the field it is not changing from
	/// this cache.
	/// </summary>
	private string userName;

	private string userProfile;


	// PUBLIC
	// ================================================================
	public IEnumerator Open(Transform parent, GameManager gameManager)
	{
		this.gameManager = gameManager;
		this.parent = parent;

		LoadingModal loading = gameManager.modal.CreateLoading();
		loading.Open(parent, false);

		// マイページ用の情報を取得
		GameAPIRequest<UserGetResponseJSON> request = gameManager.api.Post(new UserGetRequestJSON());

		yield return request.Send();

		// Applied before the thumbnail check below, which reads gameManager.data.thumbnail rather
		// than the response.
		gameManager.data.Apply(request.result);

		userName = request.result.response.name;
		userProfile = request.result.response.profile;


		// サムネイル画像
		if(!string.IsNullOrEmpty(gameManager.data.thumbnail))
		{
			// A failed download leaves the current texture; the screenshot request below instead
			// requires HTTP 200, so any other code leaves gardenImage unchanged.
			using(UnityWebRequest www = UnityWebRequest.GetTexture(gameManager.data.thumbnail))
			{
				yield return www.Send();

				if(!www.isError)
				{
					thumbnail.texture = DownloadHandlerTexture.GetContent(www);
				}
			}
		}


		// スクリーンショット
		using(UnityWebRequest ssRequest = UnityWebRequest.GetTexture(WebRequestUtil.GetScreenshotURL(request.result.response.user_id)))
		{
			yield return ssRequest.Send();

			if(ssRequest.responseCode == 200L)
			{
				gardenImage.texture = DownloadHandlerTexture.GetContent(ssRequest);
			}
		}



		gameManager.text.SetRawText(nameText, userName, 28, true);
		gameManager.text.SetRawText(messageText, userProfile, 24, true);
		followCounter.text = request.result.response.number_of_follow.ToString();
		followerCounter.text = request.result.response.number_of_follower.ToString();

		gameManager.text.SetRawText(stageProgressText, "ステージ" + request.result.response.head_of_stage.title + "まで進んでるよ！", 20, true);

		// The overlay closes and the modal is parented only after every request has finished, so
		// the dialog is already filled when Show runs.
		loading.Close();

		transform.SetParent(parent, false);

		yield return Show();
		yield return new WaitWhile(() => isOpening);
	}


	// BUTTON ACTIONS
	// ================================================================
	public void OnClickNameEditButton()
	{
		StartCoroutine(OnClickNameEditButtonInternal());
	}

	private IEnumerator OnClickNameEditButtonInternal()
	{
		var form = Instantiate(formModalContainerPrefab).GetComponent<FormModalContainer>();
		// The current name is passed in as the form's starting text, along with the prompt and a
		// value of 10.
		yield return form.Init(gameManager, userName, "名前を入力してください", 10).Open(parent);

		if(form.isOK)
		{
			Debug.Log(form.text);

            LoadingModal loading = gameManager.modal.CreateLoading();
            loading.Open(parent, false);

			// While an SNS session exists, the edit must carry the SNS user id and token. Both
			// branches attach the push token, or an empty one when notifications are off.
			if(gameManager.sns.IsLoggedIn())
			{
                var json = new UserEditRequestWithSnsAccountJSON(form.text, userProfile);


                if (gameManager.saveData.Notification)
                {
                    json.SetPushToken(gameManager.notification.token);
                }
                else
                {
                    json.SetPushToken(string.Empty); // 通知停止
                }

                // 必ず指定が必要な項目
                json.SetFacebookAccount(gameManager.sns.GetUserId(), gameManager.sns.GetAccessToken());


                var request = gameManager.api.Post(json);
				yield return request.Send();

				// On error the overlay closes and the displayed name and cached userName stay as
				// they were.
				if(request.isError)
				{
                    loading.Close();
					yield break;
				}

				// The response is applied to gameManager.data before the cached name is updated
				// from it.
				gameManager.data.Apply(request.result);

				userName = request.result.response.name;
			}
			else
			{
				var json = new UserEditRequestJSON(form.text, userProfile);

                if (gameManager.saveData.Notification)
                {
                    json.SetPushToken(gameManager.notification.token);
                }
                else
                {
                    json.SetPushToken(string.Empty); // 通知停止
                }


                var request = gameManager.api.Post(json);
				yield return request.Send();

				if(request.isError)
				{
                    loading.Close();
					yield break;
				}

				gameManager.data.Apply(request.result);

				userName = request.result.response.name;
			}

			gameManager.text.SetRawText(nameText, userName, 24, true);

            loading.Close();
        }
	}

	public void OnClickMessageEditButton()
	{
		StartCoroutine(OnClickMessageEditButtonInternal());
	}

	private IEnumerator OnClickMessageEditButtonInternal()
	{
		var form = Instantiate(formModalContainerPrefab).GetComponent<FormModalContainer>();
		// The current profile is passed in as the form's starting text, along with the prompt and
		// a value of 18.
		yield return form.Init(gameManager, userProfile, "プロフィールを入力してください", 18).Open(parent);

		if(form.isOK)
		{
			LoadingModal loading = gameManager.modal.CreateLoading();
			loading.Open(parent, false);

			if(gameManager.sns.IsLoggedIn())
			{
                var json = new UserEditRequestWithSnsAccountJSON(userName, form.text);

                if (gameManager.saveData.Notification)
                {
                    json.SetPushToken(gameManager.notification.token);
                }
                else
                {
                    json.SetPushToken(string.Empty); // 通知停止
                }

                // 必ず指定が必要な項目
                json.SetFacebookAccount(gameManager.sns.GetUserId(), gameManager.sns.GetAccessToken());


                var request = gameManager.api.Post(json);

				yield return request.Send();

				// On error the overlay closes and the cached profile and its text stay unchanged.
				if(request.isError)
                {
                    loading.Close();
					yield break;
				}

				userProfile = request.result.response.profile;
			}
			else
			{
                var json = new UserEditRequestJSON(userName, form.text);

                if (gameManager.saveData.Notification)
                {
                    json.SetPushToken(gameManager.notification.token);
                }
                else
                {
                    json.SetPushToken(string.Empty); // 通知停止
                }


                var request = gameManager.api.Post(json);

				yield return request.Send();

				if(request.isError)
                {
                    loading.Close();
					yield break;
				}

				userProfile = request.result.response.profile;
			}

			gameManager.text.SetRawText(messageText, userProfile, 24, true);

            loading.Close();
        }
	}

	// マイガーデンへ移動するボタン
	public void OnClickMyGardenButton()
	{
		// Changes scene directly without hiding this modal, passing the ToScreenshot option to the
		// Mypage scene.
		gameManager.scene.ChangeScene(GameSceneName.Mypage, new MypageScene.Parameter(MypageScene.TransOption.ToScreenshot));
	}


	public void OnClickCloseButton()
	{
		StartCoroutine(Hide());
	}
}
