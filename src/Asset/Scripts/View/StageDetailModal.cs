/*
 * Stage detail popup shown before a puzzle starts. Init sets the managers and fixed texts. Open
 * then downloads the stage's puzzle JSON, fetches the owned boost items, finds an active event for
 * the stage, reads the rewarded video status, and finally shows the modal and waits until it
 * closes. The stored stage fields and puzzleData feed StageStartProcess, which either changes to
 * the puzzle scene or opens heart recovery. The video button path plays a rewarded ad, claims the
 * reward and refreshes boost counts, while the ranking button rechecks the event end time before
 * opening the ranking modal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using System;
using UnityEngine.Networking;

public class StageDetailModal : IModal
{
    /// <summary>
    /// Id of the ad entry in the status response that this popup uses for its video reward.
    /// </summary>
    private const int AD_SETTING = 3;

    [Header("LocalizingTextList")]
    [SerializeField] private Text levelText; // ステージ数
    [SerializeField] private Text target; // クリア条件として表示するテキスト
    [SerializeField] private Text selectItem; // アイテムを選択して下さいテキスト ローカライズしてない
    [SerializeField] private Text closeBtnText;
    [SerializeField] private Text startBtnText;
    [SerializeField] private GameObject heartRecoverModalPrefab;
    [SerializeField] private Text eventRankingBtnText;
    [SerializeField] private GameObject eventRankingModalPrefab;
    [SerializeField] private GameObject tutorialManager;

    [SerializeField] private GameObject AdBannerContainer;

    [SerializeField] private UnityEngine.UI.Image stageEventIcon;
    [SerializeField] private GameObject eventRankingBtn;

    [SerializeField] private Text movieContentText; // あと何回動画視聴するとアイテムが手に入る、との記載の為のテキスト ローカライズしてない
    [SerializeField] private Text movieBtnText; // 「動画を見る」ボタンより下にある、『広告』と載っているテキスト ローカライズしてない
    [SerializeField] private Text restPlayCountText; // 「あと○回」のテキスト ローカライズしてない
    [SerializeField] private Text movieRestWatchCount; // 残り何回動画が見られるかを表示するテキスト　ローカライズしてない
    [SerializeField] private GameObject movieButton; // 動画を見るボタン

    [SerializeField] private Controller controller; // ターゲットコントローラーとブーストアイテムコントローラー
    
    [SerializeField] private UnityEngine.UI.Text stageNumberText; // ステージ数を表示するテキスト

    private GameManager gameManager;
    private AreaMapButtonView buttonView;
    private Transform parent;
    private EventDetailResponseJSON.Event[] eventData;

    // レスポ保存変数
    private int id;
    private int quest_id;
    private string title;
    private int play_cost;
    private int continue_cost;
    private int clear_flag; 
    private string puzzle_url;

    // マップタイプ
    private AreaMapType mapType;

    // パズルデータ用
    private PuzzleJSON puzzleData;

    // ad_id
    private int adId;

    // 再生フラグ
    private bool canPlay;

    /// <summary>
    /// Remaining video views for today, computed in Open and lowered by one after each playback.
    /// </summary>
    private int rest_count;

    // イベント用
    private EventDetailResponseJSON.Event eventDetail;

    /// <summary>
    /// Must run before Open, since Open and every handler read gameManager. The event icon and
    /// ranking button start hidden and are only turned on by Open when an event is active.
    /// </summary>
    public void Init (GameManager gameManager, AreaMapButtonView buttonView)
    {
        this.gameManager = gameManager;
        this.buttonView = buttonView;

        // 初期値はfalse
        this.stageEventIcon.enabled = false;
        this.eventRankingBtn.SetActive(false);

        // ブーストアイテムを選んでね表示
        gameManager.text.SetRawText (selectItem, "ブーストアイテムを選んでね♪", 32);
        gameManager.text.SetText (closeBtnText, "CLOSE", 36);
        gameManager.text.SetText (eventRankingBtnText, "EVENT_RANKING", 24);
    }

    /// <summary>
    /// 引数にある情報を表示します。
    /// </summary>
	public IEnumerator Open (Transform parent, EventDetailResponseJSON.Event[] eventData, int id, int quest_id, string title, int play_cost, int continue_cost, int clear_flag, string puzzle_url, AreaMapType mapType)
    {
        this.parent = parent;
        this.eventData = eventData;
        this.id = id;
        this.quest_id = quest_id;
        this.title = title;
        this.play_cost = play_cost;
        this.continue_cost = continue_cost;
        this.clear_flag = clear_flag;
        this.puzzle_url = puzzle_url;
        this.mapType = mapType;

        LoadingModal loading = gameManager.modal.CreateLoading();
        loading.Open(parent);

        // puzzleData is only set once Send returns, so the target text and controllers below
        // depend on this wait.
        yield return Send ();

        // ステージ数表示
        this.stageNumberText.text = title;
        // クリア条件のテキストを表示する
        gameManager.text.SetText(target, "QUEST_DESCRIPTION_" + puzzleData.target, 24);
        
        // ブーストアイテムを渡して表示
        var _requestBoost = gameManager.api.Post (new UserGoodsListRequestJSON (UserGoodsListRequestJSON.StageBoost));
        yield return _requestBoost.Send ();

        // 特定条件でブーストアイテムを選択できないようにする。
        bool isTutorial = (id == 2 && clear_flag == 0);
        // チュートリアルフラグが立ってたら広告消す
        AdBannerContainer.SetActive (!isTutorial);

        // スコア目標値のターゲットをコントローラーを介してインスタンス生成する
        controller.tartgetController.Init (puzzleData);
        controller.boosterItemContentController.Init (_requestBoost.result.response, parent, gameManager, isTutorial);


        // イベント情報のクエストと同じクエストを探す
        foreach (var data in eventData)
        {
            // An event applies when its quest id equals this stage id and the current local time
            // lies inclusively between start_at and publish_end_at. If several events match, the
            // last one in the array is kept in eventDetail. ParseExact throws if either date is
            // not in the yyyy-MM-dd HH:mm:ss form.
            if (data.quest_id == this.id)
            {
                if (System.DateTime.Compare(System.DateTime.Now, System.DateTime.ParseExact(data.start_at, "yyyy-MM-dd HH:mm:ss", null)) >= 0 && System.DateTime.Compare(System.DateTime.Now, System.DateTime.ParseExact(data.publish_end_at, "yyyy-MM-dd HH:mm:ss", null)) <= 0)
                {
                    this.stageEventIcon.enabled = true;
                    this.eventRankingBtn.SetActive(true);
                    this.eventDetail = data;
                }
            }
        }

        var loader = gameManager.api.Post(new AdStatusRequestJSON());
        yield return loader.Send();

        // SingleOrDefault returns null when no ad has this id and throws when more than one does.
        var ad = loader.result.response.ads.Where(tmpAd => tmpAd.id == AD_SETTING).SingleOrDefault();

        if (ad != null)
        {
            adId = AD_SETTING;
            var limits = ad.limit_count;
            var today_count = ad.today_count;
            // Example: limit_count 5 and today_count 2 give 3 views left and canPlay true; 5 and 5
            // give 0 views left and canPlay false.
            this.rest_count = limits - today_count;
            this.canPlay = rest_count > 0;
            gameManager.text.SetRawText (restPlayCountText,"残り視聴回数" + (this.rest_count.ToString() + "回").ChangeColor("#f9ff56"), 24);

        }
        else
        {
            // adId 0 marks the video reward as unavailable, so the button is hidden and
            // OnClickOKBtnInternal exits at once.
            adId = 0;
            movieButton.SetActive(false);
        }

        loading.Close();
        transform.SetParent(parent, false);

        yield return Show();
        // Open only finishes after the modal has been shown and isOpening turns false.
        yield return new WaitWhile(() => isOpening);
    }

    /// <summary>
    /// Downloads the puzzle JSON with caching disabled. On an error or timeout it logs, waits for
    /// the TIMEOUT error dialog, then calls itself again, so it keeps retrying and only returns
    /// after a response has been parsed into puzzleData.
    /// </summary>
    private IEnumerator Send ()
    {
        var request = UnityWebRequest.Get (puzzle_url);
        request.SetRequestHeader ("Cache-Control", "no-cache");
        yield return new WaitForResponseOrTimeout (request);
        if (request.error != null) {
            Debug.LogError (request.error);
            yield return gameManager.api.error.Open ("TIMEOUT", true);
            yield return Send ();
        } else if (request.isDone) {
            // ゲームモード、ピースゲートのデータを格納する変数
            puzzleData = JsonUtility.FromJson<PuzzleJSON> (request.downloadHandler.text);
            Debug.Log (request.downloadHandler.text);
        } else {
            Debug.LogError ("TimeOut");
            yield return gameManager.api.error.Open ("TIMEOUT", true);
            yield return Send ();
        }
    }

    private IEnumerator StageStartProcess() {
        // Starting needs at least play_cost hearts, and the cost is not deducted here. With fewer
        // hearts, the heart recovery modal opens and the stage does not start.
        if (gameManager.data.heart >= this.play_cost) {
            int[] itemIdList = controller.boosterItemContentController.GetItemIdList ();
            foreach (int itemId in itemIdList) {
                Debug.Log (itemId);
            }
            // isClear is true only when clear_flag is 1, and eventId falls back to 0 when Open
            // found no active event for this stage.
            gameManager.scene.ChangeScene (GameSceneName.Puzzle, new PuzzleScene.Parameter () { 
                stageId = 		id,
                areaId = 		quest_id,
                stageName = 	title,
                json = 			puzzleData,
                boosts = 		itemIdList,
                isClear = 		clear_flag == 1,
                continuePrice = continue_cost,
                eventId = 		eventDetail != null ? eventDetail.id : 0,
                autoPlay = 		false,
                mapType = mapType
            });
        } else {
            yield return Instantiate(heartRecoverModalPrefab).GetComponent<HeartRecoverModal> ().Init(this.gameManager, this.buttonView).Open(parent);
        }

    }

    public void OnStart ()
    {
		StartCoroutine (StageStartProcess ());
    }

    public void OnClose ()
    {
        StartCoroutine(Hide(true));
    }

    public void OnClickOKBtn()
    {
        StartCoroutine(OnClickOKBtnInternal());
    }

    //     動画を再生し、リワードを得る処理
    public IEnumerator OnClickOKBtnInternal()
    {
        if (this.adId == 0)
            yield break;

        LoadingModal loading = gameManager.modal.CreateLoading();
        loading.Open(parent);

        // canPlay comes from rest_count, so once the daily views are used up the user only gets an
        // alert.
        if(!this.canPlay)
        {
            yield return gameManager.modal.CreateAlert().OpenWithRawText (parent, "視聴回数が残っていません\n明日までお待ちください");

            loading.Close();
            yield break;
        }

        var ad = gameManager.ad.GetSDK(this.adId);

        if(ad == null)
        {
            yield return gameManager.modal.CreateAlert().OpenWithRawText (parent, "動画の取得に失敗しました\nしばらくたってからもう一度お試しください");
            loading.Close();
            yield break;
        }

        // Audio is muted for the video and restored afterwards, and the orientation is reset to
        // portrait. rest_count drops by one after any playback, whether or not the ad reports
        // success.
        if(ad.canPlay)
        {
            gameManager.audio.mute = true;
            yield return ad.ShowRewardedVideo();
            rest_count -= 1;
            gameManager.text.SetRawText (restPlayCountText, "残り視聴回数" + (this.rest_count.ToString() + "回").ChangeColor("#f9ff56"), 24);
            this.canPlay = this.rest_count > 0;
            gameManager.audio.mute = false;
            Screen.orientation = ScreenOrientation.Portrait;
        }
        else
        {
            yield return gameManager.modal.CreateAlert().OpenWithRawText (parent, "動画の準備に時間がかかってます\nしばらくたってからもう一度お試しください");
            loading.Close();
            yield break;
        }

        // On success, the reward is claimed for adId and the boost list is fetched again so the
        // item counts shown match the server.
        if (ad.success)
        {
            // 成果報酬とってきて
            gameManager.analytics.TrackAdBoostItemEvent();
            var loader = gameManager.api.Post(new AdRewardRequestJSON(this.adId, true));
            yield return loader.Send();

            // ブーストアイテムを渡して表示
            var _requestBoost = gameManager.api.Post (new UserGoodsListRequestJSON (UserGoodsListRequestJSON.StageBoost));
            yield return _requestBoost.Send ();
            controller.boosterItemContentController.SetNodesCount(_requestBoost.result.response);



            // もらいました
            yield return gameManager.modal.CreateAlert().OpenWithRawText (parent, "アイテムを取得しました");

            loading.Close();
            yield break;
        }
        else
        {
            //   だめでした
            yield return gameManager.modal.CreateAlert().OpenWithRawText (parent, "動画の再生に失敗しました\nしばらくたってからもう一度お試しください");
            loading.Close();
            yield break;
        }

        
    }

    //     イベントランキングボタン
    public void OnEventRankingBtn()
    {
        StartCoroutine(OnEventRankingBtnInternal());
    }

    // 開催期間が過ぎていたら表示させないようにする
    private IEnumerator OnEventRankingBtnInternal()
    {
        // Rechecks the end time because the popup can stay open past it. Once the current time is
        // strictly after publish_end_at, the icon and button are hidden and an EVENT_OVER alert is
        // shown instead of the ranking.
        foreach (var data in eventData)
        {
            if (data.quest_id == this.id)
            {
                if (System.DateTime.Compare(System.DateTime.Now, System.DateTime.ParseExact(data.publish_end_at, "yyyy-MM-dd HH:mm:ss", null)) > 0)
                {
                    this.stageEventIcon.enabled = false;
                    this.eventRankingBtn.SetActive(false);
                    yield return gameManager.modal.CreateAlert().Init(gameManager.text).Open(parent, "EVENT_OVER");
                    yield break;
                }
            }
        }
        
        // 開催期間内ならランキングモーダルを開く
        yield return Instantiate(eventRankingModalPrefab).GetComponent<EventRankingModal>().Init(this.gameManager, this.eventDetail).Open(parent, null);
    }

    /// <summary>
    /// Serializable so both controllers can be assigned in the inspector as one grouped field.
    /// </summary>
    [Serializable]
    public class Controller
    {
        public ConditionTargetController tartgetController;         // ターゲット
        public BoosterItemContentController boosterItemContentController;    // ブーストアイテム
    }
}
