/*
 * FAQ list modal. Open loads the notes data from an asset bundle, creates one NotesNode per entry
 * under the scroll content, and waits until the modal is closed. Each node gets its 0-based index
 * and the modal's parent, so its detail view opens under the same parent as this modal.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NotesModal : IModal
{
	[SerializeField]
	private GameObject notesNodePrefab;
	[SerializeField]
	private Transform scrollContent;

	[Header("LocalizingTextList")]
	[SerializeField]
	private Text titleText, closeBtnText;

	public IEnumerator Open (GameManager gameManager, Transform parent)
	{
		var loading = gameManager.GetComponent<ModalFactory>().CreateLoading();
		loading.Open(parent, false);

		gameManager.text.SetText(titleText, "NOTES_TITLE", 42);
		gameManager.text.SetText(closeBtnText, "CLOSE", 32);

		var loader = gameManager.assetBundle.NotesTextListData();
		yield return loader.Load();
		// The entry count is the first element of FAQCount; a count of 0 creates no rows.
		var count = loader.asset.FAQCount[0];
		for (int i = 0; i < count; i++)
		{
			var _node = Instantiate(notesNodePrefab);
			_node.transform.SetParent(scrollContent, false);
			_node.transform.GetComponent<NotesNode>().Init(i, gameManager, parent);
		}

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
