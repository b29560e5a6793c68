/*
 * Boots the game. Start runs only on app launch, when no scene manager has initialised this scene
 * yet. It detaches the scene's GameManager, keeps it across scene loads and uses it. When the boot
 * scene is entered again, the copy in this scene is destroyed and the existing manager is used
 * instead. Boot initialises the managers in dependency order and then moves to Title.
 */
using System.Collections;
using UnityEngine;

/*
 * 起動シーン
 * ゲームマネージャーを用意して各マネージャーを初期化し、タイトルへ
 */
public class BootScene : IGameScene
{
	[SerializeField] GameManager gameManagerObject;

	void Start()
	{
		// アプリ起動時: シーンマネージャーより先に読まれる
		if (gameManager == null)
		{
			// DontDestroyOnLoad only keeps root objects, so the manager is moved to the scene root
			// first.
			gameManagerObject.transform.SetParent(null, false);
			DontDestroyOnLoad(gameManagerObject.gameObject);
			Init(gameManagerObject);
			StartCoroutine(Boot());
		}
	}

	public override IEnumerator Enter(IGameSceneParameter param)
	{
		// タイトルへ戻る: 既存のゲームマネージャーを使う
		Destroy(gameManagerObject.gameObject);
		// gameManager was set by the scene manager's Init, so this reboots with the manager that
		// outlived the earlier scenes.
		yield return Boot();
	}

	IEnumerator Boot()
	{
		gameManager.Init();
		gameManager.scene.Init(gameManager);
		gameManager.api.error.Init(gameManager.scene, gameManager.text);
		gameManager.assetBundle.error.Init(gameManager.scene, gameManager.text);
		// Asset bundles load before the text, since the text list comes from a bundle; the modal
		// factory needs the text manager after that.
		yield return gameManager.assetBundle.Init();
		yield return gameManager.text.Init(gameManager.assetBundle, gameManager.saveData.language);
		gameManager.modal.Init(gameManager.text);
		gameManager.api.Init(gameManager.saveData.deviceId, gameManager.saveData.userId);
		gameManager.audio.Init(gameManager.saveData.BGM, gameManager.saveData.SE);
		gameManager.analytics.Init();
		gameManager.ad.Init();
		gameManager.sns.Init();
		gameManager.notification.Init(gameManager.saveData.Notification);
		gameManager.purchasing.Init(gameManager);
		gameManager.debug.Init(gameManager);

		gameManager.scene.ChangeScene(GameSceneName.Title);
	}
}
