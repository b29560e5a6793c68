/*
 * Heart recovery dialog with three options: buying hearts with stones, asking friends through
 * HeartRequestModal, and watching a rewarded ad. Open first runs OpenInternal, which fetches the
 * ad status behind a loading overlay and sets the price and remaining-view labels. Open then
 * attaches and shows the modal and starts SetTime to update the countdown every frame. The ad path
 * relies on adId, canPlay and rest_count from OpenInternal, so Init and Open must run before the
 * buttons are used. Open returns once isOpening turns false.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class HeartRecoverModal : IModal {
    /// <summary>
    /// The ad id looked up in the ad status response; it is also passed to the ad SDK and to the
    /// reward request.
    /// </summary>
    private const int AD_SETTING = 4;

    [SerializeField]
    private GameObject heartRequestModalPrefab;
    [SerializeField]
    private GameObject stoneShopModalPrefab;

    [SerializeField]
    private GameObject movieButton;

    [Header("LocalizeText")]
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text limitText;
    [SerializeField]
    private Text limitBgText;

    [SerializeField]
    private Text buyBtnText;
    [SerializeField]
    private Text buyCountText;
    [SerializeField]
    private Text priceText;
    [SerializeField]
    private Text closeBtnText;

    [SerializeField]
    private Text inviteBtnText;

    [SerializeField]
    private Text restPlayCountText;

    private GameManager gameManager;
    private IButtonView buttonView;
    private Transform parent;

    /// <summary>
    /// Recomputed every frame from recoveryTimeLeft in SetTime.
    /// </summary>
    private int minute;
    private float second;

    /// <summary>
    /// Zero means no matching ad was found, and OnClickOKBtnInternal then does nothing.
    /// </summary>
    private int adId;

    private bool canPlay;
    private int rest_count;

    public HeartRecoverModal Init(GameManager gameManager, IButtonView buttonView) {
        this.gameManager = gameManager;
        this.buttonView = buttonView;

        gameManager.text.SetRawText(titleText, "ハート回復", 42, false);
        gameManager.text.SetRawText(limitText, "ハート回復まで", 24, true);

        gameManager.text.SetRawText(buyBtnText, "購入する", 28, false);
        gameManager.text.SetText(closeBtnText, "CLOSE", 36, false);
        gameManager.text.SetRawText(inviteBtnText, "おねだり", 36, false);

        return this;
    }
    public IEnumerator Open(Transform parent) {
        this.parent = parent;
        yield return OpenInternal();

        transform.SetParent(this.parent, false);
        yield return Show();

        StartCoroutine(SetTime());
        yield return new WaitWhile(() => isOpening);
    }
    IEnumerator OpenInternal() {
        var loading = gameManager.GetComponent<ModalFactory>().CreateLoading();
        loading.Open(parent, false);

        buyCountText.text = "x5";
        priceText.text = "x" + gameManager.data.lifRecoveryPrice;

        var loader = gameManager.api.Post(new AdStatusRequestJSON());
        yield return loader.Send();

        // SingleOrDefault returns null when no ad has this id and throws InvalidOperationException
        // if more than one does.
        var ad = loader.result.response.ads.Where(tmpAd => tmpAd.id == AD_SETTING).SingleOrDefault();

        if (ad != null) {
            adId = AD_SETTING;

            int max = ad.limit_count;
            int curr = ad.today_count;

            // Views left today; e.g. limit_count 5 and today_count 2 give 3 and canPlay true,
            // while 5 and 5 give 0 and canPlay false.
            rest_count = (max - curr);
            canPlay = (rest_count > 0);

            gameManager.text.SetRawText(restPlayCountText, "残り視聴回数" + (rest_count + "回").ChangeColor("#f9ff56"), 24, false);
        }
        else {
            adId = 0;
            movieButton.SetActive(false);
        }


        loading.Close();
        yield return null;
    }
    IEnumerator SetTime() {
        while (isOpening) {
            // Integer division and modulo split the seconds, e.g. 125 shows "02:05".
            minute = gameManager.data.recoveryTimeLeft / 60;
            second = gameManager.data.recoveryTimeLeft % 60;

            limitBgText.text = minute.ToString("00") + ":" + second.ToString("00");

            // A full heart count replaces the countdown text.
            if (gameManager.data.heart >= gameManager.data.maxHeart)
                limitBgText.text = "FULL";

            yield return null;
        }
        yield break;
    }

    public void OnCloseBtn() {
        StartCoroutine(Hide(true));
    }
    public void OnHeartRequestBtn() {
        StartCoroutine(Instantiate(heartRequestModalPrefab).GetComponent<HeartRequestModal>().Init(gameManager, parent).Open());
    }
    public void OnPurchaseBtn() {
        StartCoroutine(CheckStoneNum());
    }
    IEnumerator CheckStoneNum() {
        ConfirmModalContainer confirmModal = gameManager.modal.CreateConfirm();

        // The stone check comes first, so with too few stones the shop offer appears even when
        // hearts are full.
        if (gameManager.data.stone < gameManager.data.lifRecoveryPrice) {
            yield return confirmModal.OpenWithRawText(parent, "魔法石が足りないよ。\nショップに行く？");

            if (confirmModal.isOK) {
                yield return Instantiate(stoneShopModalPrefab).GetComponent<StoneShopModal>().Open(parent, gameManager);
            }
        } else if (gameManager.data.heart >= gameManager.data.maxHeart) {
            yield return confirmModal.OpenWithRawText(parent, "ハートが満タンだよ♪");
        } else {
            yield return confirmModal.OpenWithRawText(parent, "ハートを交換しますか？");

            if (confirmModal.isOK) {
                var request = gameManager.api.Post(new LifeRecoveryRequestJSON());
                yield return request.Send();
                // The response is applied to gameManager.data before the success message is shown.
                gameManager.data.Apply(request.result);

                ConfirmModalContainer confirmRecovery = gameManager.modal.CreateConfirm();
                yield return confirmRecovery.OpenWithRawText(parent, "ハートを交換しました。");
            }
        }

        yield return null;
    }

    public void OnClickOKBtn() {
        StartCoroutine(OnClickOKBtnInternal());
    }
    public IEnumerator OnClickOKBtnInternal() {
        if (adId == 0)
            yield break;

        // Every exit path below closes this overlay, and the alert paths close it after the alert
        // is dismissed.
        var loading = gameManager.modal.CreateLoading();
        loading.Open(parent, false);

        if (!canPlay) {
            yield return gameManager.modal.CreateAlert().OpenWithRawText(parent, "視聴回数が残っていません\n明日までお待ちください");
            loading.Close();
            yield break;
        }

        var adSDK = gameManager.ad.GetSDK(adId);

        if (adSDK == null) {
            yield return gameManager.modal.CreateAlert().OpenWithRawText(parent, "動画の取得に失敗しました\nしばらくたってからもう一度お試しください");
            loading.Close();
            yield break;
        }

        if (adSDK.canPlay) {
            // Game audio stays muted while the video plays and is restored afterwards, and then
            // the screen is set back to portrait.
            gameManager.audio.mute = true;
            yield return adSDK.ShowRewardedVideo();
            // The view count drops after any played video, whether or not adSDK.success is set,
            // and canPlay is recomputed from the new count.
            rest_count--;
            gameManager.text.SetRawText(restPlayCountText, "残り視聴回数" + (rest_count + "回").ChangeColor("#f9ff56"), 24, false);
            canPlay = (rest_count > 0);
            gameManager.audio.mute = false;
            Screen.orientation = ScreenOrientation.Portrait;
        }
        else {
            yield return gameManager.modal.CreateAlert().OpenWithRawText(parent, "動画の準備に時間がかかってます\nしばらくたってからもう一度お試しください");
            loading.Close();
            yield break;
        }

        if (adSDK.success) {
            gameManager.analytics.TrackAdHeartRecoverEvent();
            // With hearts already full, the reward is requested with false, the button view's info
            // icon is switched on and the alert points to the mailbox. Otherwise it is requested
            // with true, and user data is fetched and applied again so the new heart count shows.
            if (gameManager.data.heart >= gameManager.data.maxHeart) {
                var loader = gameManager.api.Post(new AdRewardRequestJSON(adId, false));
                yield return loader.Send();

                if (buttonView != null) {
                    buttonView.ShowInfoIcon(true);
                }

                yield return gameManager.modal.CreateAlert().OpenWithRawText(parent, "アイテムを取得しました\nメールボックスを確認してください");
                loading.Close();
            }
            else {
                var loader = gameManager.api.Post(new AdRewardRequestJSON(adId, true));
                yield return loader.Send();

                var request = gameManager.api.Post(new UserGetRequestJSON());
                yield return request.Send();
                gameManager.data.Apply(request.result);
                yield return gameManager.modal.CreateAlert().OpenWithRawText(parent, "ハートを回復したよ♪");
                loading.Close();
            }
            yield break;
        }
        else {
            yield return gameManager.modal.CreateAlert().OpenWithRawText(parent, "動画の再生に失敗しました\nしばらくたってからもう一度お試しください");
            loading.Close();
            yield break;
        }
    }
}
