/*
 * Shows one FAQ entry: the text keys are built from the entry index, and the modal then waits
 * until it is closed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NotesDetailModal : IModal
{
	[Header("LocalizingTextList")]
	[SerializeField]
	private Text title, question, answer, closeBtn;

	public IEnumerator Open (int id, Transform parent, GameManager gameManager)
	{
		var loading = gameManager.GetComponent<ModalFactory>().CreateLoading();
		loading.Open(parent, false);

		gameManager.text.SetText(title, "NOTES_TITLE", 42);
		// Keys are 1-based: index 0 reads NOTES_ELEMENT_1 and NOTES_DESCRIPTION_1, matching the
		// key NotesNode uses.
		gameManager.text.SetText(question, "NOTES_ELEMENT_"+(id+1), 32, true );
		gameManager.text.SetText(answer, "NOTES_DESCRIPTION_"+(id+1), 24, true);
		gameManager.text.SetText(closeBtn, "CLOSE", 32);

		loading.Close ();
		transform.SetParent(parent, false);
		yield return Show();
		yield return new WaitWhile(() => isOpening);
	}

	public void OnClose ()
	{
		StartCoroutine(Hide(true));
	}
}
