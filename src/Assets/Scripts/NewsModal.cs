/*
 * News list modal. Open sets its labels, lets the NoticeListController load the first page,
 * optionally shows the "don't show today" toggle, and then waits until the modal closes. Closing
 * with the toggle on records today's date in save data.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NewsModal : IModal
{
	[SerializeField]
	private ScrollRect scrollRect;
	[SerializeField]
	private NoticeListController controller;
	[SerializeField]
	private Toggle dontShowTodayToggle;

	[Header("LocalizingTextList")]
	[SerializeField]
	private Text titleText, closeBtnText;
	private GameManager gameManager;

	public IEnumerator Open (Transform parent, GameManager gameManager, bool showToggle, NoticeListResponseJSON json)
	{
		this.gameManager = gameManager;
		var loading = gameManager.GetComponent<ModalFactory>().CreateLoading();
		loading.Open(parent, false);

		gameManager.text.SetText(closeBtnText, "CLOSE", 36);
		// Waits for the first page, so the list is filled before the modal appears.
		yield return controller.Init(gameManager, parent, this, json);
		dontShowTodayToggle.gameObject.SetActive(showToggle);


		loading.Close ();
		transform.SetParent(parent, false);
		yield return Show();
		yield return new WaitWhile(() => isOpening);
	}

	public void OnClose ()
	{
		if (dontShowTodayToggle.isOn)
		{
			// Stored as a short date string in the current culture's format.
			gameManager.saveData.NewsDontShowToday = System.DateTime.Today.ToShortDateString();
		}
		StartCoroutine(Hide(true));
	}
}
