/*
 * Fills one row of a heart-request list with a player's name, cleared stage, a request button and
 * a sent-state button. Init stores the owning HeartRequestModal and the canvas, and Show binds a
 * response entry and picks the button from its remaining time. Pressing request posts a heart
 * message on the modal's coroutine runner, flips the row to sent, adds to the remaining time and
 * shows the server result in an alert. Tapping the thumbnail asks for confirmation before moving
 * to the visit scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class HeartRequestNode : INode
{
    private const string REQUEST_BUTTON_MESSAGE = "おねだり";
    private const string REQUEST_END_BUTTON_MESSAGE = "おねだり済";
    private const string DESCRIPTION_MESSAGE = "まで\n遊んでるよ！";
    [System.Serializable]
    public class Buttons
    {
        public Button button;
        public Image image;
        public Text text;
        public Sprite sendSprite;
        public Sprite sendedSprite;
    }
    [SerializeField]
    private Image thumbnailImg;
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text descriptionText;
    [SerializeField]
    private Text sendBtnText;
    [SerializeField]
    private GameObject sendBtn;
    [SerializeField]
    private GameObject sendedBtn;
    private GameManager gameManager;
    private GameTextManager textManager;
    private Transform canvasTF;
    private ListRequestResponseJSON.Response data;
    private HeartRequestModal heartRequestModal;

    public override void Init(GameManager gameManager, IModal modal, Transform canvasTF)
    {
        this.gameManager = gameManager;
        this.canvasTF = canvasTF;
        Debug.Log(modal);
        // The modal must be a HeartRequestModal, because OnRequsetBtn starts its coroutine on it.
        this.heartRequestModal = modal as HeartRequestModal;
    }

    public override void Show(IModalScrollViewData _data)
    {
        this.data = _data as ListRequestResponseJSON.Response;

        // 名前の表示
        nameText.text = data.name;
        // The stage label is wrapped by the ChangeColor string extension with the given colour
        // code, and the fixed suffix follows it.
        descriptionText.text = ("ステージ" + data.clear_stage_no).ChangeColor("#ff0156") + DESCRIPTION_MESSAGE;
      
        // テキストの表示
        gameManager.text.SetRawText(nameText, nameText.text, 22, true);
        gameManager.text.SetRawText(descriptionText,descriptionText.text,18,true);
        gameManager.text.SetRawText(sendBtnText, REQUEST_BUTTON_MESSAGE, 22);
        // ボタンの状態の更新
        this.ChangeSendBtn(data.remaining_time <= 0);

        this.gameObject.SetActive(true);
    }

    public override string GetThumbnailUrl()
    {
        return data.thumbnail_url;
    }

    /// <summary>
    /// Show passes remaining_time &lt;= 0, so zero or less shows the request button and anything
    /// above zero shows the sent button. Exactly one of the two is active.
    /// </summary>
    private void ChangeSendBtn(bool canSend)
    {
        sendBtn.SetActive(canSend);
        sendedBtn.SetActive(!canSend);
    }

    #region button callback

    private IEnumerator HeartSendInternal()
    {
        LoadingModal loading = gameManager.modal.CreateLoading();
        loading.Open(this.canvasTF);
        // The row switches to the sent button before the request goes out, so the request button
        // cannot be tapped again while it runs.
        this.ChangeSendBtn(false);

        if (gameManager == null)
        {
            Debug.Log("GameManagerが見つかりません");
            yield break;
        }

        // user_id arrives as a string and must parse as an int, or int.Parse throws.
        GameAPIRequest<MessageSendResponseJSON> _request = gameManager.api.Post(new MessageSendRequestJSON(1, int.Parse(data.user_id), (int)MessageSendCategory.Heart, 1));

        yield return _request.Send();

        // アナリティクス
        gameManager.analytics.TrackHeartRequestEvent();

        // おねだり後の残り時間の設定
        this.data.remaining_time += 30;

        // remaining_time has been increased by this point, so a later Show of this same data
        // object reflects the request.
        loading.Close();

        // Status 0 shows a fixed thank-you line; any other status shows the server's message.
        string _message = _request.result.status == 0 ? "おねだりを送ったよ♪" : _request.result.message;
        yield return gameManager.modal.CreateAlert().OpenWithRawText(this.canvasTF, _message);
    }

    public void OnRequsetBtn()
    {
        // Running on the modal rather than on this node keeps the request going if the node's
        // GameObject is deactivated while it runs.
        this.heartRequestModal.StartCoroutine(HeartSendInternal());
    }

    public void OnThumbnailImg()
    {
        this.StartCoroutine(OnThumbnailImgInternal());
    }

    private IEnumerator OnThumbnailImgInternal()
    {
        ConfirmModalContainer confirm = gameManager.modal.CreateConfirm();
        yield return confirm
            .Init(gameManager.text)
            .OpenWithRawText(this.canvasTF, data.name + "さんの\nお庭に遊びに行きますか？");
        if (confirm.isOK)
        {
            gameManager.scene.ChangeScene(GameSceneName.Visit, new VisitScene.Parameter(int.Parse(data.user_id)));
        }
    }

    #endregion
}
