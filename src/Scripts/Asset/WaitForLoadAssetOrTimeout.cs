/*
 * Yields until an asset load finishes or 30 seconds of Time.time pass. Time.time is scaled, so a
 * timeScale of 0 stalls the timeout.
 */
using AssetBundles;
using UnityEngine;

public class WaitForLoadAssetOrTimeout : CustomYieldInstruction {

	private const float TimeoutDuration = 30f;

	private AssetBundleLoadAssetOperation operation;
	private float startTime;

	public WaitForLoadAssetOrTimeout(AssetBundleLoadAssetOperation operation) {
		this.operation = operation;
		startTime = Time.time;
	}

	public override bool keepWaiting {
		get {
			return !operation.IsDone() && (Time.time - startTime) < TimeoutDuration;
		}
	}
}
