/*
 * One row of the friend list. Show binds a PlayFriendsListResponseJSON.Response to the name, a
 * description with the colored stage number, and a send button whose state follows remaining_time.
 * Sending posts a heart message, marks the user as sent across all tabs through FriendListModal
 * and opens a confirmation modal. The visit button changes scene straight away, while the
 * thumbnail asks first. Init must run before Show and before any button is used, since it supplies
 * gameManager, the canvas and the owning modal.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class FriendNode : INode {
    static readonly string DESCRIPTION_MESSAGE = "まで\n遊んでるよ！";

    [SerializeField]
    private GameObject confirmSendHeartModalPrefab;

    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text descriptionText;
    [SerializeField]
    private GameObject sendObj;
    [SerializeField]
    private GameObject sendedObj;

    private GameManager gameManager;

    private PlayFriendsListResponseJSON.Response friendData;

    private Transform canvasTF;

    private FriendListModal friendListModal;

    private bool isLoadingThumbnail;

    public override void Init(GameManager gameManager, IModal modal, Transform canvasTF) {
        this.gameManager = gameManager;
        this.canvasTF = canvasTF;

        friendListModal = modal as FriendListModal;
    }
    public override void Show(IModalScrollViewData _data) {
        friendData = _data as PlayFriendsListResponseJSON.Response;
        // A null or empty name is shown as a fixed placeholder.
        if (string.IsNullOrEmpty(friendData.name)) {
            nameText.text = "名無しさん";
        } else {
            nameText.text = friendData.name;
        }

        var coloredStageString = ("ステージ" + friendData.clear_stage_no).ChangeColor("#e61e54");
        var descriptionString = coloredStageString + DESCRIPTION_MESSAGE;
        // nameText.text was assigned just above, so this reapplies the same string through the
        // text helper with its size and flag.
        gameManager.text.SetRawText(nameText, nameText.text, 22, true);
        gameManager.text.SetRawText(descriptionText, descriptionString, 18, true);

        // Sending is offered only when remaining_time is 0 or less.
        ChangeSendBtn(friendData.remaining_time <= 0);

        gameObject.SetActive(true);
    }
    /// <summary>
    /// A null or empty URL is returned as null.
    /// </summary>
    public override string GetThumbnailUrl() {
        if (!string.IsNullOrEmpty(friendData.thumbnail_url)) {
            return friendData.thumbnail_url;
        }
        return null;
    }

    public void ChangeSendBtn(bool canSend) {
        sendObj.SetActive(canSend);
        sendedObj.SetActive(!canSend);
    }
    public string GetUserId() {
        return friendData.user_id;
    }

    public void OnVisitBtn() {
        // Int32.Parse throws FormatException when user_id is not a decimal integer string.
        gameManager.scene.ChangeScene(GameSceneName.Visit, new VisitScene.Parameter(Int32.Parse(friendData.user_id)));
    }
    public void OnSendBtn() {
        if (friendData.remaining_time <= 0) {
            // The coroutine runs on the modal rather than on this row, so it depends on the modal
            // staying active.
            friendListModal.StartCoroutine(SendInternal());
        }
    }
    private IEnumerator SendInternal() {
        if (gameManager == null) {
            Debug.Log("ERROR : gameManager not found");
            yield break;
        }
        var loading = gameManager.GetComponent<ModalFactory>().CreateLoading();
        loading.Open(canvasTF, false);
        var request = gameManager.api.Post(new MessageSendRequestJSON(0, Int32.Parse(friendData.user_id), (int)MessageSendCategory.Heart, 1));
        yield return request.Send();
        // The local +30 makes a repeated tap fail the remaining_time check in OnSendBtn.
        friendData.remaining_time += 30;
        friendListModal.CheckAllNodesSendBtn(friendData.user_id);
        loading.Close();
        ChangeSendBtn(false);

        // The confirmation modal is created under the canvas and its Open is awaited, so
        // SendInternal ends after it.
        yield return Instantiate(confirmSendHeartModalPrefab).GetComponent<ConfirmSendHeartModal>().Init(gameManager, canvasTF).Open();

        yield return null;
    }
    public void OnThumbnailImg() {
        StartCoroutine(OnThumbnailImgInternal());
    }
    private IEnumerator OnThumbnailImgInternal() {
        ConfirmModalContainer confirm = gameManager.modal.CreateConfirm();
        yield return confirm.Init(gameManager.text).OpenWithRawText(canvasTF, friendData.name + "さんの\nお庭に遊びに行きますか？");
        if (confirm.isOK) {
            gameManager.scene.ChangeScene(GameSceneName.Visit, new VisitScene.Parameter(Int32.Parse(friendData.user_id)));
        }
    }
}
