/*
 * Holds the managers that are placed in the scene and hands them out through read-only properties.
 * Scenes and modals reach every subsystem this way. Init fetches the ModalFactory, which
 * RequireComponent guarantees is present, and creates fresh save data and user data. Until Init
 * runs, modal, data and saveData are null. BootScene calls Init first, before any other manager is
 * set up, and calling Init again replaces both data objects.
 */
using UnityEngine;

/*
 * ゲームマネージャー
 * シーンをまたいで残り、各マネージャーをシーンとモーダルに渡す
 */
[RequireComponent(typeof(ModalFactory))]
public class GameManager : MonoBehaviour
{
	[SerializeField] GameAPIManager apiManager;
	[SerializeField] GameSceneManager sceneManager;
	[SerializeField] GameTextManager textManager;
	[SerializeField] GameAssetBundleManager assetBundleManager;
	[SerializeField] GameAudioManager audioManager;
	[SerializeField] GameAnalyticsManager analyticsManager;
	[SerializeField] GameAdManager adManager;
	[SerializeField] GameSNSManager snsManager;
	[SerializeField] GameNotificationManager notificationManager;
	[SerializeField] GamePurchasingManager purchasingManager;
	[SerializeField] DebugView debugView;

	public GameAPIManager api { get { return apiManager; } }
	public GameSceneManager scene { get { return sceneManager; } }
	public GameTextManager text { get { return textManager; } }
	public GameAssetBundleManager assetBundle { get { return assetBundleManager; } }
	public GameAudioManager audio { get { return audioManager; } }
	public GameAnalyticsManager analytics { get { return analyticsManager; } }
	public GameAdManager ad { get { return adManager; } }
	public GameSNSManager sns { get { return snsManager; } }
	public GameNotificationManager notification { get { return notificationManager; } }
	public GamePurchasingManager purchasing { get { return purchasingManager; } }
	public DebugView debug { get { return debugView; } }
	public ModalFactory modal { get; private set; }
	public GameUserData data { get; private set; }
	public GameSaveData saveData { get; private set; }

	public void Init()
	{
		// Same GameObject as this component, which the RequireComponent attribute ensures.
		modal = GetComponent<ModalFactory>();
		saveData = new GameSaveData();
		data = new GameUserData();
	}
}
