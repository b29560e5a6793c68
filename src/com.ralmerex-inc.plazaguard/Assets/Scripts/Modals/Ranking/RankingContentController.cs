/*
 * Pages ranking entries for one tab into a scroll view. Init wires the scroll view, subscribes
 * CallApi to its expand event and loads the first page. Each later expand event loads the next
 * page from tab.offset until a short page or max_node_count stops paging. Every page also
 * refreshes the own-rank row through MyRankingController.
 */
using UnityEngine;
using System.Collections;

public class RankingContentController : MonoBehaviour
{
	private const int LIST_MAX_COUNT = 40;

	// INSPECTOR
	// ================================================================
	[SerializeField]
	private ModalScrollView scrollView;

	[SerializeField]
	private Transform contentTF;

	[SerializeField]
	private GameObject nodePrefab;


	// data
	//
	private RankingModal.Tabs tab;
	private GameManager gameManager;
	private ModalScrollViewEvent onExpandContent;

	private MyRankingController myRank;


	// PUBLIC
	// ================================================================
	public IEnumerator Init(RankingModal.Tabs tab, GameManager gameManager, Transform canvasTF, MyRankingController myRank, RankingModal modal)
	{
		this.tab = tab;
		this.gameManager = gameManager;
		this.myRank = myRank;

		onExpandContent = scrollView.Init(nodePrefab, gameManager, contentTF, tab.scrollRect, modal, canvasTF, tab, null);
		onExpandContent.AddListener(CallApi);

		yield return CallApiInternal();
	}


	// PUBLIC
	// ================================================================
	private void CallApi()
	{
		StartCoroutine(CallApiInternal());
	}

	public void RenderScrollContent()
	{
		scrollView.Render();
	}

	private IEnumerator CallApiInternal()
	{
		// When isNextLoad is false the call does nothing, so expand events after the last page
		// have no effect.
		if(tab.isNextLoad)
		{
			GameAPIRequest<RankingListResponseJSON> _request = gameManager.api.Post(new RankingListRequestJSON((int)tab.tabType, tab.offset, tab.limit));

			yield return _request.Send();

			tab.data = _request.result.response;

			// Example: offset 0, limit 20 and 20 entries returned give offset 20 and paging
			// continues; a page of 12 is shorter than the limit and stops it.
			tab.offset += _request.result.response.ranking_list.Length;

			Debug.Log(tab.offset);

			if(_request.result.response.ranking_list.Length < tab.limit
			   || tab.offset >= tab.max_node_count
			  )
			{
				tab.isNextLoad = false;
			}

			foreach(RankingListResponseJSON.Rank data in _request.result.response.ranking_list)
			{
				scrollView.Add(data);
			}

			scrollView.SetContentHeight();

			yield return myRank.Init((int)tab.tabType, _request.result.response.my_ranking, gameManager);
		}
	}

	/// <summary>
	/// Adds 30 to remaining_time for every entry with this user id, so a node that shows that entry
	/// later displays the sent marker; the height reset runs only once Init has set tab.
	/// </summary>
	public void InactivateSendBtn(string id)
	{
		foreach(IModalScrollViewData data in scrollView.dataList)
		{
			var rank = data as RankingListResponseJSON.Rank;
			if(rank.user_id == id)
			{
				rank.remaining_time += 30;
			}
		}

		if(tab != null)
		{
			scrollView.SetContentHeight();
		}
	}
}
