using UnityEngine;

public class ModalScaler : MonoBehaviour {
	private void Start() {
		Canvas canvas = this.GetComponentInParent<Canvas>();
		if (canvas == null)
			return;

		Rect rect = this.GetComponent<RectTransform>().rect;
		Rect rect2 = canvas.GetComponent<RectTransform>().rect;
		if (rect.height > rect2.height) {
			float num = rect2.height / rect.height;
			this.transform.localScale = new Vector3(num, num, 1f);
		}
	}
}
