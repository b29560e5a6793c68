/*
 * One row in a ranking scroll list. InitWithTab must run before Show, since Show reads tab and
 * gameManager; Show binds a Rank entry to the name, total, rank badge and buttons. Sending posts a
 * heart message, adds to the entry's remaining_time and passes the user id to the modal's
 * CheckAllNodesSendBtn. The home and thumbnail taps lead to the visit scene for that user.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class RankingMemberNode : INode
{
	// INSPECTOR
	// ================================================================
	[SerializeField]
	private GameObject confirmSendHeartModalPrefab;

	[Header("Profile")]
	[SerializeField]
	private GameObject rankImgObj;

	[SerializeField]
	private GameObject rankTextObj;

	[SerializeField]
	private Text totalText;

	[SerializeField]
	private Text rankText;

	[SerializeField]
	private Image thumbnailImg;

	[SerializeField]
	private Text nameText;

	[Header("Puzzle")]
	[SerializeField]
	private GameObject starImg;

	[Header("Follower")]
	[SerializeField]
	private GameObject followerTextObj;

	[Header("Buttons")]
	[SerializeField]
	private GameObject sendObj;

	[SerializeField]
	private GameObject sendedObj;

	[SerializeField]
	private GameObject homeObj;

	[SerializeField]
	private Sprite[] rankImages;


	// data
	//
	private GameManager gameManager;
	private Transform parentTop;

	private RankingListResponseJSON.Rank rankData;

	private RankingModal modal;
	private RankingModal.Tabs tab;

	public override void InitWithTab(GameManager gameManager, Transform parentTop, IModal modal, IModalTab tab)
	{
		this.gameManager = gameManager;
		this.parentTop = parentTop;
		// Cast with as, so a modal or tab of another type leaves the field null.
		this.modal = modal as RankingModal;
		this.tab = tab as RankingModal.Tabs;
	}

	// PUBLIC
	// ================================================================
	public override void Show(IModalScrollViewData _data)
	{
		rankData = _data as RankingListResponseJSON.Rank;

		// 各情報を反映
		nameText.text = rankData.name;
		totalText.text = rankData.number.ToString();

		// 星かフォローの表示の制御
		followerTextObj.SetActive(false);
		starImg.SetActive(false);
		if(tab.tabType == RankingModal.TabType.Puzzle)
		{
			starImg.SetActive(true);
		}
		else
		{
			followerTextObj.SetActive(true);
		}

		SetRank(rankData.rank);

		// Overwrites the plain name assigned above, passing the name through the text service.
		gameManager.text.SetRawText(nameText, rankData.name, 20, true);

		// User ids are compared as strings, so saveData.userId is converted with ToString; on a
		// match the home and send buttons are hidden.
		bool _isMyRank = false;
		if(gameManager.saveData.userId.ToString() == rankData.user_id)
		{
			_isMyRank = true;
		}
		SetButtons(_isMyRank);

		// 送信ボタンの表示整理
		if(rankData.remaining_time > 0)
		{
			// A positive remaining_time shows the sent marker in place of the send button.
			ChangeSendBtn(false);
		}
		gameObject.SetActive(true);
	}

	private void SetButtons(bool isMyRank)
	{
		// Hides home and send for the player's own row and hides the sent marker before the
		// remaining_time check.
		homeObj.SetActive(!isMyRank);
		sendObj.SetActive(!isMyRank);
		sendedObj.SetActive(false);
		if(rankData.remaining_time > 0)
		{
			ChangeSendBtn(false);
		}
	}

	private void SetRank(int rank)
	{
		// Ranks 1 to 3 use the sprites at rankImages[0..2] (rank 2 uses rankImages[1]); any other
		// rank, including 0, is printed as text.
		if(rank >= 1 && rank <= 3)
		{
			rankTextObj.SetActive(false);
			rankImgObj.SetActive(true);
			rankImgObj.GetComponent<Image>().sprite = rankImages[rank - 1];
		}
		else
		{
			rankTextObj.SetActive(true);
			rankImgObj.SetActive(false);
			rankText.text = rank.ToString();
		}
	}

	private void ChangeSendBtn(bool canSend)
	{
		sendObj.SetActive(canSend);
		sendedObj.SetActive(!canSend);
	}

	private IEnumerator ChangeVisitScene()
	{
		// Waits 0.25 s of scaled time before loading the visit scene; user_id must parse as an
		// int.
		yield return new WaitForSeconds(0.25f);
		// 訪問画面へ

		gameManager.scene.ChangeScene(GameSceneName.Visit, new VisitScene.Parameter(int.Parse(rankData.user_id)));
	}


	// PUBLIC
	// ================================================================
	public override string GetThumbnailUrl()
	{
		if(!string.IsNullOrEmpty(rankData.thumbnail_url))
		{
			return rankData.thumbnail_url;
		}

		// Returns null rather than an empty string when no thumbnail URL is set.
		return null;
	}


	// BUTTON ACTIONS
	// ================================================================
	public void OnHome()
	{
		// Coroutines run on the modal instead of this node, so they continue even if this node is
		// deactivated.
		modal.StartCoroutine(ChangeVisitScene());
	}

	public void OnSend()
	{
		modal.StartCoroutine(SendInternal());
	}

	private IEnumerator SendInternal()
	{
		LoadingModal loading = gameManager.modal.CreateLoading();
		loading.Open(parentTop, false);

		if(gameManager == null)
		{
			Debug.Log("Error : [RankingMemberNode.cs]GameManagerがありません");
			yield break;
		}

		GameAPIRequest<MessageSendResponseJSON> _request = gameManager.api.Post(new MessageSendRequestJSON(0, int.Parse(rankData.user_id), (int)MessageSendCategory.Heart, 1));

		yield return _request.Send();

		// Any status above 1 counts as failure: the loading overlay closes, the server message is
		// shown, and nothing changes locally.
		if(_request.result.status > 1)
		{
			loading.Close();
			yield return gameManager.modal.CreateAlert().OpenWithRawText(parentTop, _request.result.message);
			yield break;
		}

		// The same 30 is added here as in RankingContentController.InactivateSendBtn, and the
		// modal then receives the user id for the other nodes.
		rankData.remaining_time += 30;

		modal.CheckAllNodesSendBtn(rankData.user_id);
		ChangeSendBtn(false);

		// The loading overlay stays open until the confirmation modal returns.
		yield return Instantiate(confirmSendHeartModalPrefab).GetComponent<ConfirmSendHeartModal>().Init(gameManager, parentTop).Open();

		loading.Close();
	}

	// プロフィール表示
	public void OnThumbnailImg()
	{
		StartCoroutine(OnThumbnailImgInternal());
	}

	private IEnumerator OnThumbnailImgInternal()
	{
		ConfirmModalContainer confirm = gameManager.modal.CreateConfirm();
		// Unlike OnHome, this asks first and changes scene at once on OK, with no delay.
		yield return confirm.Init(gameManager.text).OpenWithRawText(parentTop, rankData.name + "さんの\nお庭に遊びに行きますか？");

		if(confirm.isOK)
		{
			gameManager.scene.ChangeScene(GameSceneName.Visit, new VisitScene.Parameter(int.Parse(rankData.user_id)));
		}
	}
}
