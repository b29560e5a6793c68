/*
 * Moves the modal under the given parent and shows it, then keeps the caller of Open waiting while
 * isOpening stays true. The close button starts Hide.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Facebookでログインするか尋ねるモーダル (FacebookのSDKはないので、閉じるだけ)
/// </summary>
public class FacebookLoginModal : IModal {
	public IEnumerator Open(Transform parent, GameManager gameManager) {
		transform.SetParent(parent, false);
		yield return Show();
		yield return new WaitWhile(() => isOpening);
	}

	public void OnClickCloseButton() {
		StartCoroutine(Hide(true));
	}
}
