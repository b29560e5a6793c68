/*
 * Popup that shows a drop-rate text. Init stores the text manager and returns the modal for
 * chaining. Open looks up the text by key and passes it to OpenWithRawText, which sets the body at
 * size 20, shows the modal and waits until it is closed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GachaOddsModal : IModal
{
	[SerializeField] Text bodyText;
	GameTextManager textManager;

	public GachaOddsModal Init(GameTextManager textManager)
	{
		this.textManager = textManager;
		return this;
	}

	/// <summary>
	/// 排出確率のテキストをもつそれぞれのガチャページで開けるポップアップの表示
	/// </summary>
	/// <returns>The open.</returns>
	/// <param name="parent">Parent.</param>
	/// <param name="textKey">Text key.</param>
	public IEnumerator Open(Transform parent, string textKey)
	{
		yield return OpenWithRawText (parent, textManager.GetText (textKey));
	}

	public IEnumerator OpenWithRawText(Transform parent, string text)
	{
		transform.SetParent (parent, false);
		textManager.SetRawText (bodyText, text, 20, false);
		yield return Show ();
		yield return new WaitWhile (() => isOpening);
	}

	public void OnClickOKButton()
	{
		StartCoroutine (Hide ());
	}
}
