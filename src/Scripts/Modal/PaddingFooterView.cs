/*
 * Deactivates itself on Start when the canvas is less than 1281 units tall.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaddingFooterView : MonoBehaviour {

	[SerializeField] private Canvas canvas;

	void Start () {
		var y = this.canvas.GetComponent<RectTransform>().sizeDelta.y;
		if (y < 1281) {
			this.gameObject.SetActive (false);
		}
	}
}
