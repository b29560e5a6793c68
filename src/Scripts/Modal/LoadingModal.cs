/*
 * Overlay that is parented under a transform and removed by destroying it. isInvisible hides the
 * spinner and text while the object itself stays in place.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingModal : MonoBehaviour {
	[SerializeField] private GameObject spinner;
	[SerializeField] private GameObject text;

	public void Open(Transform parent, bool isInvisible = false) {
		this.transform.SetParent(parent, false);
		this.spinner.SetActive(!isInvisible);
		this.text.SetActive(!isInvisible);
	}

	public void Close() {
		Destroy(this.gameObject);
	}
}
