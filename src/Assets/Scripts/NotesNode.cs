/*
 * One FAQ row: it shows its question text and opens the matching detail modal when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotesNode : MonoBehaviour
{
	[SerializeField]
	private GameObject NotesDetailModalPrefab;
	[SerializeField]
	private Text question;

	private GameManager gameManager;
	private Transform modalParent;
	private int id;

	public void Init(int id, GameManager gameManager, Transform modalParent)
	{
		this.gameManager = gameManager;
		this.modalParent = modalParent;
		this.id = id;
		gameManager.text.SetText(question, "NOTES_ELEMENT_"+(id+1), 28, true);
	}

	public void OnClick()
	{
		// The detail coroutine runs on this row, so it stops if the row is disabled or destroyed.
		StartCoroutine(Instantiate(NotesDetailModalPrefab).GetComponent<NotesDetailModal>().Open(id, modalParent, gameManager));
	}
}
