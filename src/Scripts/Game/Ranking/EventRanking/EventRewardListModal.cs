/*
 * Runs the reward list popup for an event. Init fills in the title, the button labels and the
 * event period. Open builds the tier list from the reward data, attaches the modal to the canvas
 * and waits until it closes. The notes button opens a separate notes modal on the canvas that Open
 * stored.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using CommonStartUp;

public class EventRewardListModal : IModal {

    [SerializeField]
    private EventRewardListController controller;

    [SerializeField]
    private GameObject notesModal;

    [SerializeField, Header("LocalizeText")]
    private Text titleText;

    [SerializeField]
    private Text eventPeriodText;

    [SerializeField]
    private Text notesBtnText;

    [SerializeField]
    private Text closeBtnText;

    GameManager gameManager;
    private Transform canvasTF;

    public EventRewardListModal Init(GameManager gameManager, EventDetailResponseJSON.Event eventData) {
        this.gameManager = gameManager;

        // The period is formatted as in the ranking modal: input in exact yyyy-MM-dd HH:mm:ss form
        // becomes month/day hour:minute, and any other form makes ParseExact throw.
        StringBuilder periodText = new StringBuilder()
            .Append(gameManager.text.GetText(GameTextKey.EVENT_PERIOD))
            .Append(":")
            .Append(System.DateTime.ParseExact(eventData.start_at, "yyyy-MM-dd HH:mm:ss", null).ToString("MM/dd HH:mm").Replace("-", "/"))
            .Append(" 〜 ")
            .Append(System.DateTime.ParseExact(eventData.end_at, "yyyy-MM-dd HH:mm:ss", null).ToString("MM/dd HH:mm").Replace("-", "/"));
        this.gameManager.text.SetRawText(this.eventPeriodText, periodText.ToString(), 24);

        this.gameManager.text.SetText(this.titleText, GameTextKey.REWARD_LIST, 42);
        this.gameManager.text.SetText(this.notesBtnText, GameTextKey.IMPORTANT_NOTICES, 22);
        this.gameManager.text.SetText(this.closeBtnText, GameTextKey.CLOSE, 36);

        return this;
    }

    public IEnumerator Open(Transform canvasTF, EventRankingResponseJSON.Reward[] rewardData) {
        // Stored so that the notes button can place its modal on this canvas; before Open runs the
        // field is still null.
        this.canvasTF = canvasTF;
        this.controller.Init(this.gameManager, canvasTF, rewardData);

        this.transform.SetParent(canvasTF, false);

        yield return this.Show();
        // Completes only after the modal has been closed.
        yield return new WaitWhile(() => this.isOpening);
    }

    public void OnNotesBtn() {
        StartCoroutine(this.OnNotesBtnInteral());
    }
    private IEnumerator OnNotesBtnInteral() {
        yield return Instantiate(this.notesModal).GetComponent<NotesModal>().Open(this.gameManager, this.canvasTF);
    }

    public void OnCloseBtn() {
        StartCoroutine(this.Hide(isDestroy: true));
    }
}
