/*
 * Two-button confirmation modal. The container sets the body text, shows the referenced modal and
 * finishes once either button starts hiding it, leaving the choice in isOK for the caller to read.
 * ConfirmModal adds nothing to the base modal.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmModal : IModal {

}

public class ConfirmModalContainer : MonoBehaviour {
	[SerializeField] private IModal confirmModal;
	[SerializeField] private Text bodyText;

	private GameTextManager textManager;

	/// <summary>
	/// Set before Hide starts, so it already holds the choice when OpenWithRawText returns.
	/// </summary>
	public bool isOK { get; private set; }

	public ConfirmModalContainer Init(GameTextManager textManager) {
		this.textManager = textManager;

		return this;
	}

	public IEnumerator Open(Transform parent, string textKey) {
		yield return this.OpenWithRawText(
			parent,
			this.textManager.GetText(textKey)
		);
	}

	public IEnumerator OpenWithRawText(Transform parent, string text) {
		this.transform.SetParent(parent, false);
		this.textManager.SetRawText(this.bodyText, text, 28, false);
		
		yield return this.confirmModal.Show();

		yield return new WaitWhile(() => this.confirmModal.isOpening);
	}

	public void OnClickOKButton() {
		this.isOK = true;
		this.StartCoroutine(this.confirmModal.Hide(true));
	}

	public void OnClickCancelButton() {
		this.isOK = false;
		this.StartCoroutine(this.confirmModal.Hide(true));
	}
}
