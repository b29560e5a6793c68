/*
 * Runs the main ranking popup, which has a puzzle tab, a follower tab and a button that leads to
 * the event ranking. Open shows the event button when the current time lies within an event's
 * start and publish end, then opens on the puzzle tab. A tab is loaded through its controller only
 * on its first view, with isLoading keeping two loads from overlapping; later views just re-render
 * it. Either way the player's own rank display is refreshed from the tab's data. Rows call
 * CheckAllNodesSendBtn so that a heart sent from one tab shows on both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Config;

public class RankingModal : IModal {


    /// <summary>
    /// True while a tab load is running. A tab switched to during that time is rendered without
    /// loading and stays unloaded, so a later switch loads it.
    /// </summary>
    private bool isLoading = false;

    [SerializeField]
    private GameObject tutorialManager;

    [SerializeField]
    private GameObject eventRankingModalPrefab;

    [SerializeField]
    private GameObject eventRankingBtn;

    [Serializable]
    public class Tabs : IModalTab {
        public Toggle toggle;
        public Text titleText;
        public GameObject scrollView;

        public RankingContentController controller;

        /// <summary>
        /// Each tab keeps its own paging fields and loaded data, and LoadContent hands the whole
        /// object to the tab's controller.
        /// </summary>
        public int limit = 10;

        public int max_node_count = 20; // 最大ロード数

        public TabType tabType;

        public ScrollRect scrollRect;

        // 取得済みのデータの件数
        public int offset = 0;
        public bool isNextLoad = true;

        /// <summary> ロード済みか </summary>
        public bool isLoaded = false;

        /// <summary>
        /// Kept out of serialization; ChangeTab reads its my_ranking after the tab has loaded or
        /// re-rendered.
        /// </summary>
        [NonSerialized]
        public RankingListResponseJSON.Response data;
    }

    [SerializeField, Header("LocalizeTextList")]
    private Text title;

    [SerializeField]
    private Text puzzleTabText;

    [SerializeField]
    private Text followTabText;

    [SerializeField]
    private Text myRank;

    [SerializeField]
    private Text rankBgtext;

    [SerializeField]
    private Text eventRankingText;

    [SerializeField]
    private Text closeBtnText;

    [SerializeField]
    public Tabs puzzleTab;

    [SerializeField]
    public Tabs followerTab;

    [SerializeField]
    private MyRankingController myRankingController;

    /// <summary>
    /// These values are passed to the own-rank controller as int in ChangeTab.
    /// </summary>
    public enum TabType {
        Puzzle = 1,
        Follower = 2
    }

    GameManager gameManager;
    /// <summary>
    /// 表示時に必要な処理を行います
    /// </summary>
    /// <param name="gameManager"></param>
    public RankingModal Init(GameManager gameManager) {
        this.gameManager = gameManager;
        this.SetLocalizeTexts();
        return this;
    }

    private void SetLocalizeTexts() {
        gameManager.text.SetRawText(title, "ランキング", 42);
        gameManager.text.SetRawText(puzzleTabText, "パズルランキング", 24);
        gameManager.text.SetRawText(followTabText, "先週のフォロワーランキング", 20);
        gameManager.text.SetRawText(myRank, "あなたのランキング", 20);
        gameManager.text.SetRawText(rankBgtext, "位", 28);
        gameManager.text.SetText(eventRankingText, GameTextKey.EVENT_RANKING, 28);
        gameManager.text.SetText(closeBtnText, GameTextKey.CLOSE, 36);
    }

    private Transform parent;
    private EventDetailResponseJSON.Event eventDetail;
    private EventDetailResponseJSON.Event[] eventData = null;

    public IEnumerator Open(Transform parent, EventDetailResponseJSON.Event[] eventData = null) {
        this.parent = parent;
        this.eventData = eventData;

        eventRankingBtn.SetActive(false);

        // If several events match, the last matching one in the array becomes eventDetail.
        if (eventData != null) {
            foreach (EventDetailResponseJSON.Event _event in eventData) {
                // Both bounds are compared with local DateTime.Now and are inclusive, and the
                // window ends at publish_end_at rather than end_at.
                if (DateTime.Compare(DateTime.Now, DateTime.ParseExact(_event.start_at, "yyyy-MM-dd HH:mm:ss", null)) >= 0 &&
                    DateTime.Compare(DateTime.Now, DateTime.ParseExact(_event.publish_end_at, "yyyy-MM-dd HH:mm:ss", null)) <= 0) {
                    eventRankingBtn.SetActive(true);
                    eventDetail = _event;
                }
            }
        }


        // The puzzle tab loads before the modal is attached and shown, so the first view already
        // has data.
        yield return this.ChangeTab(this.puzzleTab);
        this.transform.SetParent(parent, false);
        yield return this.Show();
        yield return new WaitWhile(() => this.isOpening);
    }
    private IEnumerator ChangeTab(Tabs tab) {
        // When the tab's toggle is off, only its list is hidden and its title turned brown, and
        // nothing is loaded.
        if (!tab.toggle.isOn) {
            tab.scrollView.SetActive(false);
            tab.titleText.color = Colors.BROWN;
            yield break;
        }
        tab.scrollView.SetActive(true);
        tab.titleText.color = Colors.ORANGE;
        // The own-rank display is emptied before a first load; a later visit re-renders what the
        // controller already holds.
        if (!tab.isLoaded && !this.isLoading) {
            this.myRankingController.EmptyFollowerRank();
            yield return this.LoadContent(tab);
            tab.isLoaded = true;
        } else {
            tab.scrollView.SetActive(true);
            tab.controller.RenderScrollContent();
        }
        this.myRankingController.Replace((int)tab.tabType, tab.data.my_ranking);
    }

    public void CheckAllNodesSendBtn(string id) {
        this.puzzleTab.controller.InactivateSendBtn(id);
        this.followerTab.controller.InactivateSendBtn(id);
    }

   /// <summary>
   /// ランキングデータを取得して表示します
   /// </summary>
   /// <param name="tab">データの取得元となるタブ</param>
   /// <returns></returns>
    private IEnumerator LoadContent(Tabs tab) {
        // isLoading is set before and cleared after the controller's Init, with a loading overlay
        // on the stored parent in between.
        this.isLoading = true;
        LoadingModal _loading = this.gameManager.modal.CreateLoading();
        _loading.Open(this.parent, false);
        yield return tab.controller.Init(tab, this.gameManager, this.parent, myRankingController, this);
        _loading.Close();
        this.isLoading = false;
    }

    public void OnCloseBtn() {
        StartCoroutine(this.Hide(isDestroy: true));
    }

    public void OnChangePuzzleTab() {
        StartCoroutine(this.ChangeTab(this.puzzleTab));
    }

    public void OnChangeFollowerTab() {
        StartCoroutine(this.ChangeTab(this.followerTab));
    }

    public void OnEventRankingBtn() {
        StartCoroutine(OnEventRankingBtnInternal());
    }

    private IEnumerator OnEventRankingBtnInternal() {
        // The chosen event may have ended since Open ran. If its publish end is now past, the
        // button is hidden and an alert is shown instead of the event modal.
        foreach (EventDetailResponseJSON.Event _data in this.eventData) {
            // イベント終了
            if (_data == this.eventDetail && DateTime.Compare(DateTime.Now, DateTime.ParseExact(_data.publish_end_at, "yyyy-MM-dd HH:mm:ss", null)) > 0) {
                eventRankingBtn.SetActive(false);
                yield return gameManager.modal.CreateAlert().Init(gameManager.text).Open(this.parent, GameTextKey.EVENT_OVER);
                yield break;
            }
        }

        // A new EventRankingModal is created on each press and given this modal, so its rows can
        // update the send buttons here.
        EventRankingModal prefab = Instantiate(eventRankingModalPrefab).GetComponent<EventRankingModal>();
        EventRankingModal modal = prefab.Init(this.gameManager, this.eventDetail);
        yield return modal.Open(canvasTF: this.parent, rankingModal: this);
    }
}
