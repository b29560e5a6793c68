/*
 * Asks the player to confirm watching a rewarded video to continue the puzzle. Open fetches ad
 * status from the server, finds the entry whose id is AD_SETTING, computes the remaining views and
 * shows the modal; with no such entry it alerts and hides. The OK handler checks remaining views
 * and the ad SDK, then plays the video with audio muted. On success it reports the reward and
 * calls the parent continue modal's ContinueInternal(true), which skips the stone payment.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PuzzleConfirmWatchModal : IModal 
{
    private const int AD_SETTING = 1;

    [SerializeField] private Text restPlayCountText = null;


    [Header("Text")]
    [SerializeField] private Text message = null;
    [SerializeField] private Text restWatchCount = null;
    [SerializeField] private Text cancelBtn = null;
    [SerializeField] private Text okBtn = null;

    private int adId;
    private bool canPlay;
    private Transform parent;
    private GameManager gameManager;
    private PuzzleContinueModal parentModal;

    public IEnumerator Open(Transform parent, GameManager gameManager, PuzzleContinueModal parentModal)
    {
        this.parent = parent;
        this.gameManager = gameManager;
        this.parentModal = parentModal;

        var loading = gameManager.modal.CreateLoading();
        loading.Open( parent );

        var loader = gameManager.api.Post( new AdStatusRequestJSON() );
        yield return loader.Send();

        // SingleOrDefault yields null when no ad has this id; the else branch handles that case.
        var ad = loader.result.response.ads.Where(tmpAd => tmpAd.id == AD_SETTING).SingleOrDefault();
        if( ad != null )
        {
            adId = AD_SETTING;
            var limit = ad.limit_count;
            var todayCount = ad.today_count;
            // For example, limit_count 3 and today_count 3 give 0, so canPlay is false and OK
            // later shows the no-views alert.
            var restCount = limit - todayCount;
            canPlay = restCount > 0;


            gameManager.text.SetRawText(restPlayCountText, restCount.ToString() + "回", 24);
        }
        else
        {
            // adId 0 makes the OK handler return at once.
            adId = 0;
            yield return gameManager.modal.CreateAlert().OpenWithRawText( parent, "動画の取得に失敗しました\nしばらくたってからもう一度お試しください" );
            loading.Close();
            StartCoroutine( Hide(true));
            yield break;
        }

        loading.Close();

        transform.SetParent(parent, false);
        yield return Show();
        yield return new WaitWhile(()=>isOpening);
    }

    /// <summary>
    /// Weighted random pick over percent. Example: percents 30 and 70 give a sum of 100; a roll of
    /// 45 drops to 15 after the first ad and to -55 after the second, so the second id is returned.
    /// An empty array falls through to AD_SETTING.
    /// </summary>
    private int GetExecuteAdId(AdStatusResponseJSON.Ad[] ads)
    {
        var sum = ads.Select(restAd => restAd.percent).Sum();
        var rand = UnityEngine.Random.Range(0, sum);
        foreach(var restAd in ads)
        {
            rand -= restAd.percent;
            if(rand <= 0)
            {
                return restAd.id;
            }
        }
        return AD_SETTING;
    }

    public void OnClickOKBtn()
    {
        StartCoroutine(OnClickOKBtnInternal());
    }

    public IEnumerator OnClickOKBtnInternal()
    {
        if(adId==0)
        {
            yield break;
        }

        var loading = gameManager.modal.CreateLoading();
        loading.Open( parent );

        //視聴回数チェック
        if (!canPlay)
        {
            yield return gameManager.modal.CreateAlert().OpenWithRawText(parent, "視聴回数が残っていません\n明日までお待ちください");
            loading.Close();
            yield break;
        }

        //広告SDKが存在しなかった
        var adSDK = gameManager.ad.GetSDK(adId);
        if (adSDK == null)
        {
            yield return gameManager.modal.CreateAlert().OpenWithRawText( parent, "動画の取得に失敗しました\nしばらくたってからもう一度お試しください");
            loading.Close();
            yield break;
        }


        if (adSDK.canPlay)
        {
            /// 動画をみている間のBGMを止める
            gameManager.audio.mute = true;

            yield return adSDK.ShowRewardedVideo();

            /// 動画終了後にBGMを戻す
            gameManager.audio.mute = false;

            //広告再生してからオリエンテーションモード復元
            Screen.orientation = ScreenOrientation.Portrait;
           
        }
        else
        {
            //広告の再生準備ができていない
            yield return gameManager.modal.CreateAlert().OpenWithRawText( parent, "動画の準備に時間がかかってます\nしばらくたってからもう一度お試しください");
            loading.Close();
            yield break;
        }

        // success is read after the video finishes; only then is the reward posted and the
        // continue applied without stone cost.
        if(adSDK.success)
        {
            gameManager.analytics.TrackAdContinueEvent();

            //もし、最後まで再生していたら報酬
            var loader = gameManager.api.Post( new AdRewardRequestJSON( adId, false ) );
            yield return loader.Send();

            // Waits for the continue to finish, so this modal hides only after the parent has
            // applied the bonus and started its own hide.
            yield return parentModal.ContinueInternal(true);
            StartCoroutine( Hide(true));
            loading.Close();
        }
        else
        {
            yield return gameManager.modal.CreateAlert().OpenWithRawText( parent, "動画の再生に失敗しました\nしばらくたってからもう一度お試しください");
            loading.Close();
            yield break;
        }

        loading.Close();
    }

    public void OnClickCancelBtn()
    {
        StartCoroutine( Hide(true));
    }
}
