/*
 * Shows a one-button message modal whose text is either looked up by key through the text manager
 * or passed in raw, then plays the base modal's show animation. Init must run first because both
 * open paths use the text manager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AlertModal : IModal {
	[SerializeField] private Text bodyText;

	private GameTextManager textManager;

	public AlertModal Init(GameTextManager textManager) {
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
		
		yield return this.Show();

		// isOpening turns false as soon as Hide starts, so the caller resumes when OK is pressed,
		// before the hide animation ends.
		yield return new WaitWhile(() => this.isOpening);
	}

	public void OnClickOKButton() {
		this.StartCoroutine(this.Hide(true));
	}
}
