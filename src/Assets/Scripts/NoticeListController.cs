/*
 * Pages the notice list into a ModalScrollView. Init sets up the view, subscribes to its expand
 * event and loads the first page, using the json passed in when there is one. Each later expand
 * event posts a request for the next page. offset advances by the number of results, and paging
 * stops for good once a page returns fewer than limit items.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NoticeListController : MonoBehaviour
{
	[SerializeField]
	private ModalScrollView scrollView;
	[SerializeField]
	private GameObject nodePrefab;
	[SerializeField]
	private Transform contentTF;
	[SerializeField]
	private ScrollRect scrollRect;

	/// <summary>
	/// Page size sent to the server, also used to detect the last page.
	/// </summary>
	private int limit = 10;
	private int offset;
	private bool isNextLoad = true;
	private GameManager gameManager;
	private Transform parent;
	private ModalScrollViewEvent onExpandContent;
	private Dictionary<string, GameObject> noticeList = new Dictionary<string, GameObject>();

	public IEnumerator Init (GameManager gameManager, Transform parent, IModal modal, NoticeListResponseJSON json)
	{
		this.gameManager = gameManager;
		this.parent = parent;
		onExpandContent = scrollView.Init(nodePrefab, gameManager, contentTF, scrollRect, modal, parent, null, null);
		// The scroll view fires this when the user passes the middle of the list, so the next page
		// loads before the end is reached.
		onExpandContent.AddListener(CallApi);
		yield return CallApiInternal(json);
	}

	public int GetListLength ()
	{
		return noticeList.Count;
	}
	public void OnGetBtn (ListMessageResponseJSON.Response data)
	{
		StartCoroutine(GetInternal(data));
	}

	private IEnumerator GetInternal (ListMessageResponseJSON.Response data)
	{
		yield return null;
	}

	public void OnSendBtn (ListMessageResponseJSON.Response data)
	{
		StartCoroutine(SendInternal(data));
	}

	private IEnumerator SendInternal (ListMessageResponseJSON.Response data)
	{
		yield return null;
	}

	private void CallApi ()
	{
		StartCoroutine(CallApiInternal (null));
	}

	private IEnumerator CallApiInternal (NoticeListResponseJSON json)
	{
		// Once this is false, later expand events do nothing, not even show the loading overlay.
		if (isNextLoad)
		{
			var loading = gameManager.modal.CreateLoading();
			loading.Open(parent, false);
			NoticeListResponseJSON.Response response = null;
			// A supplied first page is used as is, and its results still count toward offset.
			if (json != null)
			{
				response = json.response;
			}
			else
			{
				var _androidrequest = gameManager.api.Post (new NoticeListRequestJSON ("android", 0, offset, limit));
				yield return _androidrequest.Send();
				response = _androidrequest.result.response;
			}
			
			offset += response.results.Length;
			// For example, pages of 10 and then 7 leave offset at 17 and stop paging; a full page
			// of 10 keeps paging on.
			if (response.results.Length < limit)
			{
				isNextLoad = false;
			}

			foreach (var result in response.results)
			{
				scrollView.Add(result);
			}

			// Re-arms the expand event and redraws the list with the new items.
			scrollView.SetContentHeight();
			loading.Close();
		}
	}
}
