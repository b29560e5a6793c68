/*
 * Waits for a tap and then checks the app version, which can force an update. If the takeover
 * modal is open, it waits for it to close. A device with no saved user id creates a user and goes
 * to the area-map tutorial; otherwise it authenticates and goes to Mypage. The takeover button can
 * open its modal at any time, which is why the check for it comes after the version request.
 */
using System.Collections;
using UnityEngine;

/*
 * タイトルシーン
 * バージョンを確認し、新しい端末ならユーザーを作成してチュートリアルへ、登録済みならログインしてマイページへ
 * タップで始まる。データ引継ぎボタン: 引継ぎが閉じるまで待ってから進む
 */
public class TitleScene : IGameScene
{
	[SerializeField]
	private GameObject takeOverModalPrefab;

	private TakeOverModal takeOverModal;
	private bool isTapped;

	public override IEnumerator Show()
	{
		// タイトル画面 (Tipsが消えてから): プレイヤーのタップを待つ (引継ぎボタンを押せる)
		yield return new WaitUntil(() => isTapped);

		GameAPIRequest<VersionGetResponseJSON> versionRequest = gameManager.api.Post(new VersionGetRequestJSON());
		yield return versionRequest.Send();
		gameManager.data.Apply(versionRequest.result);

		// Forces an update only when the flag is positive and the published version differs from
		// this build.
		if (versionRequest.result.response.force_update > 0 && versionRequest.result.response.publish_version != Config.VersionName)
		{
			// 強制アップデート
			yield return gameManager.modal.CreateAlert().Open(transform, "FORCE_UPDATE");
			Application.OpenURL(gameManager.data.store_url);
			// Reloading Title restarts the flow, so a player who returns without updating sees the
			// prompt again after the next tap.
			gameManager.scene.ChangeScene(GameSceneName.Title);
			yield break;
		}

		// A takeover may replace the user id, so the branch below must read it after the modal
		// closes.
		yield return new WaitWhile(() => takeOverModal != null && takeOverModal.isOpening);

		// Zero is the save-data value for a device that has never registered.
		if (gameManager.saveData.userId == 0)
		{
			UserCreateRequestJSON json = new UserCreateRequestJSON();
			json.SetPushToken(gameManager.notification.token);
			json.SetLanguage(gameManager.saveData.language);

			GameAPIRequest<UserCreateResponseJSON> createRequest = gameManager.api.Post(json);
			yield return createRequest.Send();
			if (createRequest.isError)
			{
				gameManager.scene.ChangeScene(GameSceneName.Title);
				yield break;
			}

			gameManager.saveData.userId = createRequest.result.response.user_id;
			// The new id is given to the API manager too, so later requests carry it without a
			// reboot.
			gameManager.api.userId = gameManager.saveData.userId;
			gameManager.scene.ChangeScene(GameSceneName.AreaMap, AreaMapScene.Parameter.CreateTutorial(true));
		}
		else
		{
			UserAuthRequestJSON json = new UserAuthRequestJSON();
			json.SetPushToken(gameManager.notification.token);

			GameAPIRequest<UserAuthResponseJSON> authRequest = gameManager.api.Post(json);
			yield return authRequest.Send();

			gameManager.analytics.TrackLoginEvent();
			gameManager.scene.ChangeScene(GameSceneName.Mypage);
		}
	}

	public void OnClickStartButton()
	{
		isTapped = true;
	}

	public void OnClickTakeOverButton()
	{
		takeOverModal = Instantiate(takeOverModalPrefab).GetComponent<TakeOverModal>();
		StartCoroutine(takeOverModal.Open(transform, gameManager));
	}
}
