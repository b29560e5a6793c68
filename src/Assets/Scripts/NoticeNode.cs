/*
 * Row for one notice in the news list. Its height includes padding. Show maps the notice type to
 * an icon and label and fills in the date and title. A click opens the detail modal for the row's
 * notice.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoticeNode : INode
{
	private const int PADDING = 16;
	[SerializeField]
	private Image noticeType;
	[SerializeField]
	private Text noticeTypeText, dateText, titleText;
	[SerializeField]
	private GameObject newsDetailModalPrefab;

	[Header("NoticeTypeImage")]
	[SerializeField]
	private Sprite noticeImage;
	[SerializeField]
	private Sprite compensationImage;
	[SerializeField]
	private Sprite maintenanceImage;

	private NoticeListResponseJSON.Result data;
	private GameManager gameManager;
	private Transform canvasTF;
	private Sprite typeImage;
	private NewsModal modal;

	public override void SetNodeHeight ()
	{
		// For example, a rect height of 120 gives a height of 136 and a halfHeight of 68.
		height = Mathf.FloorToInt(rectTransform.rect.height + PADDING);
		halfHeight = Mathf.FloorToInt(height / 2);
	}
	
	public override void Init(GameManager gameManager, IModal modal, Transform canvasTF)
	{
		this.gameManager = gameManager;
		this.canvasTF = canvasTF;
		// This is null if the modal is not a NewsModal.
		this.modal = modal as NewsModal;
	}

	public override void Show (IModalScrollViewData _data)
	{
		data = _data as NoticeListResponseJSON.Result;
		typeImage = noticeImage;
		var typeText = string.Empty;
		// Types 0, 1 and 2 choose an icon and label; any other value keeps the notice icon with an
		// empty label.
		switch (data.notice_type)
		{
			case 0 :
				typeImage = noticeImage;
				typeText = "NOTICE";
				break;
			case 1 :
				typeImage = compensationImage;
				typeText = "SORRY";
				break;
			case 2 :
				typeImage = maintenanceImage;
				typeText = "MEINTENANCE";
				break;
			default :
				break;
		}
		noticeType.sprite = typeImage;
		noticeTypeText.text = typeText;
		dateText.text = data.start_at;
		titleText.text = data.title;
		
		// Reactivates the row, which Hide deactivated when it went back to the pool.
		gameObject.SetActive (true);
	}

	public void OnNewsDetailModal ()
	{
		var modal = Instantiate(newsDetailModalPrefab).GetComponent<NewsDetailModal>();
		// The detail coroutine runs on the news modal rather than this row, because the row can be
		// hidden and recycled during scrolling, which would stop its coroutines. The label passed
		// is the one currently shown.
		this.modal.StartCoroutine(modal.Init(gameManager, data, typeImage, noticeTypeText.text).Open(canvasTF));
	}
}
