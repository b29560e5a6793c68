/*
 * Detail view for one notice. Init fills the texts from the notice data and hides both gift
 * buttons. Open then handles notices with a positive compensation id: it asks the server whether
 * the gift can still be received and shows either the active or the empty button. Pressing the
 * active button posts a receive request, applies the response to game data and reports the outcome
 * in an alert. Init must run before Open, which returns only after the modal closes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NewsDetailModal : IModal
{
	[SerializeField]
	private GameObject getBtn, getBtnEmpty;

	[Header("LocalizingTextList")]
	[SerializeField]
	private Text title, noticeTitle, noticeType, date, description, getBtnText;
	[SerializeField]
	private Image noticeTypeImage;

	private GameManager gameManager;
	private NoticeListResponseJSON.Result data;
	private Transform parent;

	public NewsDetailModal Init (GameManager gameManager, NoticeListResponseJSON.Result data, Sprite typeImage, string typeText)
	{
		this.gameManager = gameManager;
		this.data = data;
		noticeTypeImage.sprite = typeImage;
		noticeType.text = typeText;
		date.text = data.start_at;
		description.text = data.description;
		gameManager.text.SetRawText(noticeTitle, data.title, 28, true);
		gameManager.text.SetRawText(getBtnText, "プレゼントを受け取る", 24);
		// Both buttons stay hidden for notices without compensation.
		getBtn.SetActive(false);
		getBtnEmpty.SetActive(false);
		return this;
	}

	public IEnumerator Open (Transform parent)
	{
		this.parent = parent;
		var loading = gameManager.GetComponent<ModalFactory>().CreateLoading();
		loading.Open(parent, false);

		if (data.compensation_id > 0)
		{
			var _compensationDetailRequest = gameManager.api.Post(new CompensationDetailRequestJSON(data.compensation_id));
			yield return _compensationDetailRequest.Send();
			var isReceivable = _compensationDetailRequest.result.response.receive_flag;
			// Exactly one of the two buttons is visible after this.
			getBtn.SetActive(isReceivable);
			getBtnEmpty.SetActive(!isReceivable);
		}

		loading.Close ();
		transform.SetParent(parent, false);
		yield return Show();
		yield return new WaitWhile(() => isOpening);
	}

	private IEnumerator GetCompensation ()
	{
		var loading = gameManager.GetComponent<ModalFactory>().CreateLoading();
		loading.Open(parent, false);

		var _request = gameManager.api.Post(new CompensationReceiveRequestJSON(data.compensation_id));
		yield return _request.Send();
		// The response is applied before received is checked, so game data is updated whatever the
		// flag says.
		gameManager.data.Apply(_request.result);
		var receivedMessage = "アイテムを取得できませんでした。";
		// The button is swapped to the empty one only on success, which blocks a second receive
		// from this view.
		if (_request.result.response.received == true)
		{
			receivedMessage = "アイテムを取得しました。";
			getBtn.SetActive(false);
			getBtnEmpty.SetActive(true);
		}

		var alert = gameManager.modal.CreateAlert();
		yield return alert.OpenWithRawText(parent, receivedMessage);
		// The loading overlay stays up until the alert returns.
		loading.Close();
	}

	public void OnClose ()
	{
		StartCoroutine(Hide(true));
	}

	public void OnGetBtn ()
	{
		StartCoroutine(GetCompensation());
	}
}
