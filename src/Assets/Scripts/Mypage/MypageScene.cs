/*
 * Runs the my-page scene through its Enter, Show, Loop and Exit lifecycle. Enter fetches user and
 * event data, initializes the header, footer and button panel, and imports garden decorations and
 * walking characters, keeping the login-bonus ids that come with the garden. Show then runs a
 * tutorial if one is pending and either jumps straight to screenshot mode or plays a queue of
 * popups one at a time: login bonuses, then pickups, campaigns and news, each gated by a saved
 * date. Garden gifts are claimed through a character callback. Returning from a pause longer than
 * a minute reloads the scene.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class MypageScene : IGameScene
{
    public enum TransOption
    {
        None,
        ToScreenshot //スクリーンショット撮影モードに遷移
    }

    public class Parameter: IGameSceneParameter
    {
        public TransOption option;

        public Parameter(TransOption option)
        {
            this.option = option;
        }
    }

    [SerializeField]
#pragma warning disable 0649
    private GardenView garden;
    [SerializeField]
    private CommonHeader header;
    [SerializeField]
    private CommonFooter footer;
    [SerializeField]
    private MypageButtonView buttonView;
    [Header("Tutorial")]
    [SerializeField]
    private GameObject tutorialManager;
    [SerializeField]
    private GameObject tutorialEditButton;
    [SerializeField]
    private GameObject tutorialDradavanButton;
    [Header("Modal")]
    [SerializeField]
    private Canvas canvas;
    [SerializeField]
    private GameObject loginBonusModalPrefab;
    [SerializeField]
    private GameObject pickupModalPrefab;
    [SerializeField]
    private GameObject campaignListModalPrefab;
    [SerializeField]
    private GameObject newsModalPrefab;
#pragma warning restore 0649
    /// <summary>
    /// Filled by ImportGardenDecoration during Enter and read by Show, so Show depends on Enter
    /// having finished.
    /// </summary>
    private int[] loginBonusIds;
    /// <summary>
    /// Set by OnApplicationPause and cleared on the next focus gain; pauseTime is meaningful only
    /// while this is true.
    /// </summary>
    private bool applicationPaused;
    private DateTime pauseTime;
    private TransOption option;

    public override IEnumerator Enter(IGameSceneParameter param)
    {
        applicationPaused = false;

        gameManager.audio.PlayMainBGM();

        garden.Init(gameManager, false);

        // A missing or differently typed parameter leaves option unchanged, which is None on a
        // fresh instance.
        var parameter = param as Parameter;
        if (parameter != null)
        {
            option = parameter.option;
        }

        GameAPIRequest<UserGetResponseJSON> userRequest = gameManager.api.Post(new UserGetRequestJSON());
        yield return userRequest.Send();

        GameAPIRequest<EventDetailResponseJSON> eventModalRequest = gameManager.api.Post(new EventDetailRequestJSON());
        yield return eventModalRequest.Send();

        header.Init(canvas.transform, gameManager, this.buttonView);
        // The footer is told a free gacha is available when is_free_gacha is positive.
        footer.Init(gameManager, (userRequest.result.response.is_free_gacha > 0));
        yield return buttonView.Init(canvas.transform, gameManager, header, footer, eventModalRequest.result);
        yield return ImportGardenDecoration();
        yield return ImportGardenCharacter();

        // Gift events are subscribed only after both garden imports have run.
        garden.onGift.AddListener(OnGiftCharacter);
    }

    private IEnumerator ImportGardenDecoration()
    {
        GameAPIRequest<GardenGetResponseJSON> request = gameManager.api.Post(new GardenGetRequestJSON(gameManager.saveData.userId));
        yield return request.Send();

        gameManager.data.Apply(request.result);

        yield return garden.Import(request.result, true);

        // Reduces the garden response to its bare login-bonus ids; an empty list means Show claims
        // nothing.
        this.loginBonusIds = request.result.response.login_bonus_id_list.Select((id) => id.login_bonus_id).ToArray();
    }

    private IEnumerator ImportGardenCharacter()
    {
        GameAPIRequest<DradavanFriendsWalkListResponseJSON> request = gameManager.api.Post(new DradavanFriendsWalkListRequestJSON(gameManager.saveData.userId));
        yield return request.Send();

        yield return garden.Import(request.result);
    }

    public override IEnumerator Show()
    {
        // At most one tutorial runs per visit: the second runs only when the first flag is no
        // longer zero.
        if (gameManager.saveData.TutorialMypageFirst == 0)
        {
            yield return Instantiate(tutorialManager).GetComponent<TutorialManager>().Init(0, gameManager, tutorialEditButton);
            yield return new WaitForSeconds(0.3f);
        }
        else if (gameManager.saveData.TutorialMypageSecond == 0)
        {
            yield return Instantiate(tutorialManager).GetComponent<TutorialManager>().Init(1, gameManager, tutorialDradavanButton);
            yield return new WaitForSeconds(0.3f);
        }

        // Screenshot mode skips every popup below; the share flow is started without being
        // awaited.
        if(option == TransOption.ToScreenshot)
        {
            buttonView.OnClickShareButton();
            yield break;
        }

        //ログインボーナス
        foreach (var id in this.loginBonusIds)
        {
            GameAPIRequest<LoginBonusReceiveResponseJSON> request = gameManager.api.Post(new LoginBonusReceiveRequestJSON(id));
            yield return request.Send();

            foreach (var response in request.result.response)
            {
                yield return Instantiate(loginBonusModalPrefab).GetComponent<LoginBonusModal>().Open(this.canvas.transform, gameManager, response.goods_type_id, response.goods_id, response.give_count);
            }
        }

        // A badge already on stays on; otherwise the badge turns on when at least one login-bonus
        // id existed.
        if (this.buttonView.displayInfoIcon == false)
        {
            this.buttonView.ShowInfoIcon(loginBonusIds.Count() > 0);
        }

        // おしらせのpickup
        NoticeListResponseJSON pickupResult = null;
        GameAPIRequest<NoticeListResponseJSON> pickupRequest = gameManager.api.Post(new NoticeListRequestJSON("android", 3, 0, 50));
        yield return pickupRequest.Send();
        pickupResult = pickupRequest.result;
        DateTime lastPickupCheckDayOfDontShowToday = DateTime.Parse(gameManager.saveData.PickupDontShowToday);

        // Pickups show when the saved date is at least a day before today; with the MinValue
        // written by MypagePickupModal the check passes. Every result then opens in turn.
        if ((DateTime.Today - lastPickupCheckDayOfDontShowToday).Days > 0)
        {
            foreach (NoticeListResponseJSON.Result result in pickupResult.response.results)
            {
                yield return Instantiate(pickupModalPrefab).GetComponent<MypagePickupModal>().Open(this.canvas.transform, gameManager, result);
            }
        }

        // おしらせcampaign
        DateTime lastCheckDayOfDontShowToday = DateTime.Parse(gameManager.saveData.CampaignDontShowToday);
        // Same day check for the campaign list, using its own saved date.
        if ((DateTime.Today - lastCheckDayOfDontShowToday).Days > 0)
        {
            yield return Instantiate(campaignListModalPrefab).GetComponent<CampaignListModal>().Open(this.canvas.transform, gameManager, true);
        }

        // おしらせnews
        NoticeListResponseJSON newsResult = null;
        GameAPIRequest<NoticeListResponseJSON> newsRequest = gameManager.api.Post(new NoticeListRequestJSON("android", 0, 0, 50));
        yield return newsRequest.Send();
        newsResult = newsRequest.result;
        DateTime lastNewsCheckDayOfDontShowToday = DateTime.Parse(gameManager.saveData.NewsDontShowToday);

        // Because && binds tighter than ||, the news modal opens when any result has notice_type
        // 2, or whenever the saved news date is before today, whatever the result list holds.
        if (newsResult != null && newsResult.response.results.Any(result => result.notice_type == 2) || (DateTime.Today - lastNewsCheckDayOfDontShowToday).Days > 0)
        {
            yield return Instantiate(newsModalPrefab).GetComponent<NewsModal>().Open(this.canvas.transform, gameManager, true, newsResult);
        }
    }

    public override void Loop()
    {
        garden.Loop();
    }

    /// <summary>
    /// Disposes the garden and then yields one frame.
    /// </summary>
    public override IEnumerator Exit()
    {
        garden.Dispose();
        yield return null;
    }
    private void OnGiftCharacter(IGardenCharacter character)
    {
        StartCoroutine(OnGiftCharacterInternal(character));
    }

    /// <summary>
    /// Sends the gift request for the tapped character and saves the time of receipt. An alert then
    /// names the item and its count; the loading overlay stays up beneath the alert until the alert
    /// closes.
    /// </summary>
    private IEnumerator OnGiftCharacterInternal(IGardenCharacter character)
    {
        var loading = gameManager.modal.CreateLoading();
        loading.Open(canvas.transform, false);

        var request = gameManager.api.Post(new DradavanFriendsPresentRequestJSON(character.id));
        yield return request.Send();

        gameManager.saveData.GardenGiftReceived = System.DateTime.Now.ToString();

        var itemName = gameManager.text.GetText(GameTextKey.GetNameKey(request.result.response.recent_result.goods_type_id, request.result.response.recent_result.goods_id));
        yield return gameManager.modal.CreateAlert().OpenWithRawText(canvas.transform, (itemName + "x" + request.result.response.recent_result.give_count + "個").ChangeColor("#ff0156") + "\nを手に入れました！\nメールボックスを確認してくだい");
        loading.Close();
    }

    private void OnApplicationFocus(bool value)
    {
        if (value && applicationPaused)
        {
            applicationPaused = false;

            // Only a gap longer than one minute reloads: paused 30 seconds resumes in place, while
            // 90 seconds reloads the my-page scene.
            var diff = DateTime.Now - pauseTime;
            if (diff > TimeSpan.FromMinutes(1))
            {
                gameManager.scene.ChangeScene(GameSceneName.Mypage);
            }
        }
    }

    private void OnApplicationPause(bool value)
    {
        if (value)
        {
            applicationPaused = true;
            pauseTime = DateTime.Now;
        }
    }
}
