/*
 * Runs scene changes one at a time. It shows the tips view when text is available, lets the
 * current scene Exit, loads the new scene and finds its root by the GameScene tag. Then it calls
 * Init and Enter, hides the tips and calls Show. Loop runs each frame only while no load is in
 * progress.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/*
 * シーンマネージャー
 * ロード中はTipsを表示する
 */
public class GameSceneManager : MonoBehaviour
{
	[SerializeField] TipsView tipsView;

	GameManager gameManager;
	IGameScene currentScene;
	bool isLoading;

	public void Init(GameManager gameManager)
	{
		this.gameManager = gameManager;
		tipsView.Init(gameManager.assetBundle, gameManager.text);
	}

	public void ChangeScene(GameSceneName sceneName, IGameSceneParameter param = null)
	{
		// A new request cancels any change still running, so only the latest one completes.
		StopAllCoroutines();
		StartCoroutine(ChangeSceneInternal(sceneName, param));
	}

	public void SetProgress(float value)
	{
		tipsView.SetProgress(value);
	}

	IEnumerator ChangeSceneInternal(GameSceneName sceneName, IGameSceneParameter param)
	{
		isLoading = true;

		if (gameManager.text.available)
		{
			yield return tipsView.Show();
		}

		if (currentScene != null)
		{
			IGameScene previousScene = currentScene;
			// Cleared before Exit so Update stops calling Loop on a scene that is shutting down.
			currentScene = null;
			yield return previousScene.Exit();
		}

		yield return SceneManager.LoadSceneAsync(sceneName.ToString());

		GameObject root = GameObject.FindWithTag("GameScene");
		IGameScene scene = root != null ? root.GetComponent<IGameScene>() : null;
		if (scene == null)
		{
			Debug.LogError("[GameSceneManager] Error: " + sceneName + " has no scene.");
			// isLoading stays true and currentScene stays null, so no scene loops until another
			// change succeeds.
			yield break;
		}

		currentScene = scene;
		scene.Init(gameManager);
		yield return scene.Enter(param);

		if (tipsView.gameObject.activeSelf)
		{
			yield return tipsView.Hide();
		}
		yield return scene.Show();

		isLoading = false;
	}

	void Update()
	{
		if (currentScene != null && !isLoading)
		{
			currentScene.Loop();
		}
	}
}
