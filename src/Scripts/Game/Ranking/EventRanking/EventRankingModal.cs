/*
 * Runs the event ranking popup. Init stores the event and fills the localized labels, including a
 * period built from the event's start and end times. Open shows a loading overlay while the
 * content controller loads the first ranking page, then attaches the modal to the canvas and shows
 * it. Init must run before Open, because Open uses the stored game manager and event.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System;
using CommonStartUp;

public class EventRankingModal : IModal {

    [SerializeField]
    private EventRankingContentController controller;

    [SerializeField]
    private Text totalScore;

    [SerializeField, Header("LocalizeText")]
    private Text titleText;

    [SerializeField]
    private Text eventPeriod;

    [SerializeField]
    private Text notesText;

    [SerializeField]
    private Text rewardText;

    [SerializeField]
    private Text closeBtnText;

    GameManager gameManager;
    private EventDetailResponseJSON.Event eventData;

    public EventRankingModal Init(GameManager gameManager, EventDetailResponseJSON.Event eventData) {
        this.gameManager = gameManager;
        this.eventData = eventData;
        this.SetLocalizeText();
        return this;
    }

    private void SetLocalizeText() {
        this.gameManager.text.SetText(titleText, GameTextKey.RANKING, 42);

        // start_at and end_at must match yyyy-MM-dd HH:mm:ss exactly, or ParseExact throws. They
        // are shown as month/day hour:minute, and the Replace turns any dash the culture's date
        // separator produces into a slash.
        StringBuilder periodText = new StringBuilder()
            .Append(this.gameManager.text.GetText(GameTextKey.EVENT_PERIOD))
            .Append(":")
            .Append(DateTime.ParseExact(this.eventData.start_at, "yyyy-MM-dd HH:mm:ss", null).ToString("MM/dd HH:mm").Replace("-", "/"))
            .Append(" 〜 ")
            .Append(DateTime.ParseExact(this.eventData.end_at, "yyyy-MM-dd HH:mm:ss", null).ToString("MM/dd HH:mm").Replace("-", "/"));
        this.gameManager.text.SetRawText(this.eventPeriod, periodText.ToString(), 24);
        this.gameManager.text.SetText(this.notesText, GameTextKey.IMPORTANT_NOTICES, 22);
        this.gameManager.text.SetText(this.rewardText, GameTextKey.EVENT_REWARD, 22);
        this.gameManager.text.SetText(this.closeBtnText, GameTextKey.CLOSE, 36);
    }

    public IEnumerator Open(Transform canvasTF, RankingModal rankingModal=null) {
        LoadingModal _loading = this.gameManager.modal.CreateLoading();
        _loading.Open(canvasTF, false);

        // The controller receives this modal as well as the optional RankingModal, which its rows
        // use to update send buttons there.
        yield return this.controller.Init(this.gameManager, canvasTF, this, this.eventData, rankingModal);

        // The modal is parented only after the data load, so it is not under the canvas while the
        // loading overlay is up.
        this.transform.SetParent(canvasTF, false);

        _loading.Close();

        yield return this.Show();
        // Open completes only after the modal has closed, so a caller awaiting it resumes at that
        // point.
        yield return new WaitWhile(() => this.isOpening);
    }

    public void OnCloseBtn() {
        StartCoroutine(this.Hide(isDestroy: true));
    }
}
