/*
 * On Start, shrinks the object uniformly to fit its parent canvas's height when it is taller: a
 * height of 1600 in a 1280 canvas gives scale 0.8. It never enlarges.
 */
using UnityEngine;

public class ModalScaler : MonoBehaviour {
	private void Start() {
		Canvas canvas = this.GetComponentInParent<Canvas>();
		if (canvas == null)
			return;

		Rect rect = this.GetComponent<RectTransform>().rect;
		Rect canvasRect = canvas.GetComponent<RectTransform>().rect;
		if (rect.height > canvasRect.height) {
			float scale = canvasRect.height / rect.height;
			this.transform.localScale = new Vector3(scale, scale, 1f);
		}
	}
}
