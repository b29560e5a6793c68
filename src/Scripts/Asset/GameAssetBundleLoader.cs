/*
 * Loads one typed asset from a named bundle through AssetBundleManager and opens the manager's
 * error modal on failure. After a failed load, asset is null or empty, so callers should test it
 * once the coroutine ends.
 */
using System.Collections;
using AssetBundles;
using UnityEngine;

public class GameAssetBundleLoader<T> where T : Object {

	private GameAssetBundleManager assetBundleManager;
	private string assetBundleName;
	private string assetName;

	public GameAssetBundleLoader(GameAssetBundleManager assetBundleManager, string assetBundleName, string assetName) {
		this.assetBundleManager = assetBundleManager;
		this.assetBundleName = assetBundleName;
		this.assetName = assetName;
	}

	public T asset { get; private set; }

	public IEnumerator Load() {
		var operation = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(T));

		if (Config.DebugMode) {
			DebugView.main.LogAssetBundle(assetBundleName + "::" + assetName);
		}

		if (operation == null) {
			Debug.LogError("[GameAssetBundleLoader] Error: " + assetBundleName + "::" + assetName + " not found.");
			yield return assetBundleManager.error.Open("NOASSET", false, false);
			yield break;
		}

		// Waits until the operation finishes or 30 seconds pass.
		yield return new WaitForLoadAssetOrTimeout(operation);

		if (!operation.IsDone()) {
			Debug.Log("[GameAssetBundleLoader] Error: Timeout");
			yield return assetBundleManager.error.Open("TIMEOUT", true, false);
			// After the timeout modal, Load starts over from a fresh request, so repeated timeouts
			// retry with no limit.
			yield return Load();
			yield break;
		}

		asset = operation.GetAsset<T>();

		// Unity's object truth test treats both null and a destroyed object as missing.
		if (!asset) {
			Debug.Log("assetBundleName : " + assetBundleName + "/assetName : " + assetName);
			Debug.LogError("[GameAssetBundleLoader] Error: Insuffisient Storage Space");
			yield return assetBundleManager.error.Open("OVERSTORAGE", false, false);
			yield break;
		}
	}
}
