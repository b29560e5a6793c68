/*
 * Shows one row in the message list. Show reads a message record and, by message_type, shows a GET
 * or SEND button (types 0 and 1) or a visit button (type 3). Clicks go back to
 * MessageBoxController, which does the server work. Clicking the thumbnail offers a visit to the
 * sender's garden scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MessageBoxNode : INode
{
    [SerializeField]
    private Text nameText;

    [SerializeField]
    private Text descriptionText;

    [Header("ButtonContent")]

    [SerializeField]
    private GameObject btnObj;

    [SerializeField]
    private Button btn;

    [SerializeField]
    private GameObject visitBtnObj;

    [SerializeField]
    private Button visitBtn;

    [SerializeField]
    private Text btnText;

    [SerializeField]
    private Sprite getBtnSprite;

    [SerializeField]
    private Sprite sendBtnBtnSprite;

    private GameManager gameManager;
    private MessageBoxController controller;
    private ListMessageResponseJSON.List messageData;
    private Transform canvasTF;

    public override void InitWithController(GameManager gameManager, IModal modal, IModalScrollController controller, Transform canvasTF)
    {
        this.gameManager = gameManager;
        // The controller is cast to MessageBoxController; OnClickBtn relies on that cast.
        this.controller = controller as MessageBoxController;
        this.canvasTF = canvasTF;
    }

    public override void Show(IModalScrollViewData _data)
    {
        messageData = _data as ListMessageResponseJSON.List;

        // Senders with a null or empty name get a fixed fallback label.
        if (string.IsNullOrEmpty(messageData.name))
        {
            nameText.text = "名無しさん";
        }
        else
        {
            nameText.text = messageData.name;
        }

        // Both buttons start hidden so that only the matching case turns one on. Other message
        // types get no button and leave descriptionText as it was.
        btnObj.SetActive(false);
        visitBtnObj.SetActive(false);

        string _itemName = string.Empty;

        switch (messageData.message_type)
        {
            case 0:
                btnObj.SetActive(true);
                btn.image.sprite = getBtnSprite;
                btnText.text = "GET";
                _itemName = gameManager.text.GetText(GameTextKey.GetNameKey(messageData.goods.type, messageData.goods.id));
                descriptionText.text = _itemName + "が届いたよ♪";
                break;
            case 1:
                btnObj.SetActive(true);
                btn.image.sprite = sendBtnBtnSprite;
                btnText.text = "SEND";
                descriptionText.text = "おねだりが届いたよ♪";

                // A positive remaining_time hides the SEND button again. The controller raises
                // this value after a reply, so repeat requests from that sender show no button.
                if (messageData.remaining_time > 0)
                {
                    btnObj.SetActive(false);
                }
                break;
            case 3:
                visitBtnObj.SetActive(true);
                descriptionText.text = "フォローされたよ♪";
                break;
            default:
                break;
        }

        // Re-applies the texts set above through the text manager at size 24.
        gameManager.text.SetRawText(
            nameText,
            nameText.text,
            24,
            true
        );

        gameManager.text.SetRawText(
            descriptionText,
            descriptionText.text,
            24,
            true
        );

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns null rather than an empty string when the record has no URL.
    /// </summary>
    public override string GetThumbnailUrl()
    {
        if (!string.IsNullOrEmpty(messageData.thumbnail_url))
        {
            return messageData.thumbnail_url;
        }

        return null;
    }

    public void OnClickBtn()
    {
        // The item name is looked up for every type, but only the GET path uses it.
        string _itemName = gameManager.text.GetText(GameTextKey.GetNameKey(messageData.goods.type, messageData.goods.id));

        switch (messageData.message_type)
        {
            case 0:
                controller.OnGetBtn(messageData, _itemName);
                break;
            case 1:
                controller.OnSendBtn(messageData);
                break;
            case 3:
                controller.OnVisitBtn(messageData);
                break;
            default:
                break;
        }
    }

    public void OnThumbnailImg()
    {
        StartCoroutine(OnThumbnailImgInternal());
    }

    /// <summary>
    /// Unlike the visit button, this path changes scene without deleting the message on the server.
    /// </summary>
    private IEnumerator OnThumbnailImgInternal()
    {
        ConfirmModalContainer confirm = gameManager.modal.CreateConfirm();
        yield return confirm.Init(gameManager.text).OpenWithRawText(canvasTF, messageData.name + "さんの\nお庭に遊びに行きますか？");

        if (confirm.isOK)
        {
            gameManager.scene.ChangeScene(GameSceneName.Visit, new VisitScene.Parameter(messageData.user_id));
        }
    }
}
