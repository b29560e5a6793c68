/*
 * Shows one row in the event ranking list. Show reads a ranking entry and fills in score, rank and
 * name, using a medal image for ranks 1 to 3 and a number for others. Tapping the thumbnail asks
 * for confirmation and then changes to the visit scene for that user. The send handler posts a
 * heart message. When the row belongs to a RankingModal, it also asks that modal to update the
 * send button for the same user on both of its tabs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CommonStartUp;

public class EventRankingNode : INode {

    [SerializeField]
    private GameObject confirmSendHeartModalPrefab;

    [SerializeField, Header("Profile")]
    private GameObject rankImgObj;

    [SerializeField]
    private GameObject rankTextObj;

    [SerializeField]
    private Text totalText;

    [SerializeField]
    private Text rankText;

    [SerializeField]
    private Text nameText;

    [SerializeField, Header("Buttons")]
    private GameObject sendObj;

    [SerializeField]
    private GameObject sendedObj;

    [SerializeField]
    private Sprite[] rankImages;

    private GameManager gameManager;
    private Transform canvasTF;
    private EventRankingResponseJSON.Rank rankData;

    // リストから呼ばれた時だけ処理を行うために使用
    private RankingModal rankingModal;

    public override void Init(GameManager gameManager, IModal modal, Transform canvasTF) {
        this.gameManager = gameManager;
        this.canvasTF = canvasTF;
        // This is null when the owning modal is not a RankingModal, and SendInternal then skips
        // the cross-tab button update.
        this.rankingModal = modal as RankingModal;
    }

    public override void Show(IModalScrollViewData _data) {
        this.rankData = _data as EventRankingResponseJSON.Rank;

        this.totalText.text = this.rankData.score.ToString();

        SetRank(this.rankData.rank);

        this.gameManager.text.SetRawText(this.nameText, this.rankData.name, 20, true);

        // Both send button states start hidden for every row shown through this method.
        this.sendObj.SetActive(false);
        this.sendedObj.SetActive(false);

        this.gameObject.SetActive(true);
    }

    private void SetRank(int rank) {
        if (rank >= 1 && rank <= 3) {
            this.rankTextObj.SetActive(false);
            this.rankImgObj.SetActive(true);
            // rankImages is indexed from zero, so rank 1 uses element 0 and rank 3 uses element 2;
            // the array needs at least three sprites.
            this.rankImgObj.GetComponent<Image>().sprite = this.rankImages[rank - 1];
        } else {
            this.rankTextObj.SetActive(true);
            this.rankImgObj.SetActive(false);
            this.rankText.text = rank.ToString();
        }
    }

    private IEnumerator ChangeVisitScene() {
        yield return new WaitForSeconds(0.25f);
        this.gameManager.scene.ChangeScene(GameSceneName.Visit, new VisitScene.Parameter(this.rankData.user_id));
    }

    public override string GetThumbnailUrl() {
        // An empty URL is also returned as null, so callers get either null or a non-empty URL.
        if (!string.IsNullOrEmpty(this.rankData.thumbnail_url)) {
            return this.rankData.thumbnail_url;
        }

        return null;
    }

    public void OnSendBtn() {
        StartCoroutine(this.SendInternal());
    }

    private IEnumerator SendInternal() {
        LoadingModal _loading = this.gameManager.modal.CreateLoading();
        _loading.Open(this.canvasTF, false);
        if (this.gameManager == null) {
            Debug.Log("Error : [RankingMemberNode.cs]GameManagerがありません");
            yield break;
        }

        var _request = this.gameManager.api.Post(new MessageSendRequestJSON(0, this.rankData.user_id, (int)MessageSendCategory.Heart, 1));
        yield return _request.Send();

        // A status above 1 counts as failure: the loading overlay is closed and the server message
        // is shown instead of the success steps.
        if (_request.result.status > 1) {
            _loading.Close();
            yield return this.gameManager.modal.CreateAlert().OpenWithRawText(this.canvasTF, _request.result.message);
            yield break;
        }

        // The remaining time is raised by 30 on the in-memory entry only, without any further
        // request.
        this.rankData.remaining_time += 30;

        // リストから呼ばれた時だけ処理を行う
        if (this.rankingModal != null) {
            this.rankingModal.CheckAllNodesSendBtn(this.rankData.user_id.ToString());
        }

        // The loading overlay stays open until the confirmation modal has finished.
        yield return Instantiate(this.confirmSendHeartModalPrefab).GetComponent<ConfirmSendHeartModal>().Init(this.gameManager, this.canvasTF).Open();

        _loading.Close();
    }

    public void OnThumbnailImg() {
        StartCoroutine(OnThumbnailImgInternal());
    }

    private IEnumerator OnThumbnailImgInternal() {
        var _confirm = this.gameManager.modal.CreateConfirm();
        yield return _confirm.Init(this.gameManager.text).OpenWithRawText(this.canvasTF, this.rankData.name + "さんの\nお庭に遊びに行きますか？");
        // The scene changes only when the player accepts; cancelling leaves the list as it is.
        if (_confirm.isOK) {
            this.gameManager.scene.ChangeScene(GameSceneName.Visit, new VisitScene.Parameter(this.rankData.user_id));
        }
    }
}
