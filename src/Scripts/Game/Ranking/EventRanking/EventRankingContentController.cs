/*
 * Drives the body of the event ranking screen. Init sets up a paged scroll view whose scroll event
 * calls back into CallApi and loads the first page. It then fills the player's own name, rank,
 * score and thumbnail from the first my_ranking entry. Each request advances offset by limit and
 * appends its ranks to the scroll view, and a page shorter than limit stops further loads.
 * rankData holds the latest page's response, which also supplies the reward list modal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CommonStartUp;

public class EventRankingContentController : MonoBehaviour {

    [SerializeField]
    private GameObject rewardListModalPrefab;

    [SerializeField]
    private ModalScrollView scrollView;

    [SerializeField]
    private GameObject nodePrefab;

    [SerializeField]
    private Transform contentTF;

    [SerializeField]
    private ScrollRect scrollRect;

    [SerializeField]
    private Image thumbnailImg;

    [SerializeField]
    private GameObject notesModal;

    [SerializeField, Header("LocalizeText")]
    private Text name;

    [SerializeField]
    private Text myScore;

    [SerializeField]
    private Text myRank;

    [SerializeField]
    private Text rankText;

    [SerializeField]
    private Text myRankText;

    /// <summary>
    /// Position of the next page to request; it grows by limit after every completed request.
    /// </summary>
    private int offset = 0;
    private GameManager gameManager;
    private Transform canvasTF;
    private ModalScrollViewEvent scrollEvent;
    private EventRankingResponseJSON.Response rankData;
    private EventDetailResponseJSON.Event eventData;
    private RankingModal rankingModal;

    /// <summary>
    /// Page size; a reply with fewer rows than this is taken as the last page.
    /// </summary>
    private int limit = 10;
    /// <summary>
    /// Cleared once a short page arrives, after which CallApiInternal returns at once without
    /// sending a request.
    /// </summary>
    private bool isNextLoad = true;

    public IEnumerator Init(GameManager gameManager, Transform canvasTF, IModal modal, EventDetailResponseJSON.Event eventData, RankingModal rankingModal) {
        this.gameManager = gameManager;
        this.canvasTF = canvasTF;
        this.eventData = eventData;
        this.rankingModal = rankingModal;

        this.scrollEvent = this.scrollView.Init(this.nodePrefab, this.gameManager, this.contentTF, this.scrollRect, rankingModal, this.canvasTF, null, null);
        // Pages after the first are pulled on scroll events through CallApi.
        this.scrollEvent.AddListener(this.CallApi);

        // The first page must finish before the lines below, because they read my_ranking from the
        // rankData this call sets.
        yield return this.CallApiInternal();

        this.gameManager.text.SetRawText(this.name, this.rankData.my_ranking[0].name, 24, true);
        // A rank of zero or below is shown as the out-of-ranking text, and the rank suffix label
        // is hidden for it two lines down.
        this.gameManager.text.SetRawText(this.myRank, (this.rankData.my_ranking[0].rank > 0) ? this.rankData.my_ranking[0].rank.ToString() : "圏外", 42);
        this.gameManager.text.SetRawText(this.myScore, this.rankData.my_ranking[0].score.ToString(), 32);
        this.gameManager.text.SetText(this.rankText, GameTextKey.RANK, 24);
        this.gameManager.text.SetText(this.myRankText, GameTextKey.YOUR_RANKING, 22);
        this.rankText.gameObject.SetActive(this.rankData.my_ranking[0].rank > 0);

        // The player's thumbnail is fetched only when a URL is given; otherwise the image keeps
        // its prefab sprite.
        if (!string.IsNullOrEmpty(this.rankData.my_ranking[0].thumbnail_url)) {
            WebRequestUtil.TextureRequest _request = new WebRequestUtil.TextureRequest(this.rankData.my_ranking[0].thumbnail_url);
            yield return _request.Send();
            this.thumbnailImg.sprite = _request.sprite;
        }
    }

    public void CallApi() {
        StartCoroutine(this.CallApiInternal());
    }

    public IEnumerator CallApiInternal() {
        if (!this.isNextLoad) {
            yield break;
        }

        // With limit 10 the first call asks for offset 0 and the next for offset 10; if that reply
        // holds 7 rows, isNextLoad turns false and no third request is made.
        var _request = this.gameManager.api.Post(new EventRankingRequestJSON(eventId: this.eventData.id, offset: this.offset, limit: this.limit));
        yield return _request.Send();

        this.rankData = _request.result.response;
        this.offset += this.limit;

        if (_request.result.response.ranking_list.Length < this.limit) {
            this.isNextLoad = false;
        }

        foreach (EventRankingResponseJSON.Rank _rank in _request.result.response.ranking_list) {
            this.scrollView.Add<EventRankingResponseJSON.Rank>(_rank);
        }

        // The height is recomputed after the rows are added so the scroll area covers the new
        // page.
        this.scrollView.SetContentHeight();

        yield return null;
    }

    public void OnNotesBtn() {
        StartCoroutine(this.OnNotesBtnInteral());
    }

    private IEnumerator OnNotesBtnInteral() {
        yield return Instantiate(this.notesModal).GetComponent<NotesModal>().Open(this.gameManager, this.canvasTF);
    }

    public void OnRewardListBtn() {
        StartCoroutine(this.OnRewardListBtnInteral());
    }
    private IEnumerator OnRewardListBtnInteral() {
        // Reward tiers come from the latest rankData, so Init must have loaded at least one page
        // first.
        yield return Instantiate(this.rewardListModalPrefab).GetComponent<EventRewardListModal>()
            .Init(this.gameManager, this.eventData)
            .Open(this.canvasTF, this.rankData.reward_list);
    }
}
