/*
 * Shows a prompt inviting the player to write a store review for a reward. Init fills in the
 * texts, and Open swaps in the English thank-you image when the saved language is English, then
 * waits until the modal closes. The review button first asks the server for the review flag.
 */
using Global;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using CommonStartUp;

public class ReviewModal : IModal {

    [SerializeField]
    private Sprite thxSpriteEnglish;

    [SerializeField, Header("Text")]
    private Image thxImage;

    [SerializeField]
    private Text descriptionText;
    [SerializeField]
    private Text cancelBtnText;
    [SerializeField]
    private Text reviewBtnText;

    private Transform parent;
    private GameManager gameManager;

    /// <summary>
    /// 表示時に必要な処理を行います
    /// </summary>
    /// <param name="gameManager"></param>
    public ReviewModal Init(GameManager gameManager) {
        return this.Init(gameManager, gameManager.saveData.language);
    }

    public ReviewModal Init(GameManager gameManager, SystemLanguage systemLanguage) {
        this.gameManager = gameManager;

        gameManager.text.SetRawText(descriptionText, "レビューを書いて\n" + GameExtensions.ChangeColor("まほう石", "#7a4fe9") + "をGETしよう♪", 28);
        gameManager.text.SetText(cancelBtnText, GameTextKey.CANCEL, 36);
        gameManager.text.SetRawText(reviewBtnText, "評価する", 36);

        return this;
    }

    public IEnumerator Open(Transform parent) {
        this.parent = parent;
        // Only English replaces the image; every other language keeps the sprite set in the
        // prefab.
        if (gameManager.saveData.language == SystemLanguage.English) {
            this.thxImage.sprite = this.thxSpriteEnglish;
        }
        this.transform.SetParent(parent, false);
        yield return this.Show();
        yield return new WaitWhile(() => this.isOpening);
    }

    private IEnumerator OnReview() {
        LoadingModal loading = this.gameManager.modal.CreateLoading();
        loading.Open(this.parent, false);
        var _reviewStatus = this.gameManager.api.Post(new UserReviewStatusRequestJSON());
        yield return _reviewStatus.Send();
        string _status = string.Empty;
        // When the flag is 0, the execute request is sent and awaited before the store URL opens;
        // any other value only shows the already-reviewed notice.
        if (_reviewStatus.result.response.review_flag == 0) {
            var _reviewRequest = this.gameManager.api.Post(new UserReviewExecuteRequestJSON());
            yield return _reviewRequest.Send();
            Application.OpenURL(this.gameManager.data.store_url);
            _status = "アイテムを取得しました！";
        } else {
            _status = "すでにレビュー済みです。";
        }
        AlertModal alert = this.gameManager.modal.CreateAlert();
        yield return alert.OpenWithRawText(this.parent, _status);
        // The loading overlay stays up beneath the alert and closes only after the alert is
        // dismissed.
        loading.Close();
    }

    public void OnClickReviewBtn() {
        StartCoroutine(this.OnReview());
    }

    public void OnClickCancelBtn() {
        StartCoroutine(this.Hide(isDestroy: true));
    }

}
