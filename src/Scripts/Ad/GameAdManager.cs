/*
 * Owns the Adfurikun adapter; SetObject registers it at most once per Init.
 */
using UnityEngine;

public class GameAdManager : MonoBehaviour {

	[SerializeField]
	private AdfurikunSDKAdapter adfuriSDK;

	private bool isSet;

	#region Publilc Method

	public void Init() {
		isSet = false;
		adfuriSDK.Init();
	}

	public void SetObject() {
		if (!isSet) {
			adfuriSDK.SetObject();
			isSet = true;
		}
	}

	public IRewardedVideoOperation GetSDK(int id) {
		// Every id, whether AdSDK defines it or not, returns the Adfurikun adapter.
		switch ((AdSDK)id) {
			case AdSDK.Adfurikun:
			default: return adfuriSDK;
		}
	}

	#endregion Publilc Method
}
