/*
 * Drives the my-page button panel and the modals and scenes it leads to. Init must run first: it
 * stores the parent, header, footer and event data the click handlers rely on. It fetches the user
 * to set the mailbox badge from the unread count, gives the user id to the screenshot view, then
 * initializes the event button and the notice banner, in that order. Each click handler starts a
 * coroutine that opens a modal from a prefab, hides the page for the screenshot view, or shows a
 * loading overlay before a scene change. displayInfoIcon mirrors the badge so MypageScene can read
 * it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

// MypageSceneのボタン群を処理
[RequireComponent(typeof(CanvasGroup))]
public class MypageButtonView : MonoBehaviour, IButtonView
{
    [SerializeField]
    private EventButtonView eventButtonView;
    [SerializeField]
    private GameObject mailBoxInfoIcon;
#pragma warning disable 0649
    [SerializeField]
    private ScreenshotView screenshotView;
    [SerializeField]
    private NoticeBannerView noticeBannerView;
    [Header("Prefab")]
    [SerializeField]
    private GameObject friendListModalPrefab;
    [SerializeField]
    private GameObject rankingModalPrefab;
    [SerializeField]
    private GameObject mailboxModalPrefab;
    [SerializeField]
    private GameObject movieModalPrefab;
#pragma warning restore 0649
    private Transform parent;
    private GameManager gameManager;
    private CommonHeader header;
    private CommonFooter footer;
    private CanvasGroup canvasGroup;
    private EventDetailResponseJSON json;

    /// <summary>
    /// Kept in step with mailBoxInfoIcon by ShowInfoIcon and by the mailbox handler; MypageScene
    /// reads it to decide whether login bonuses may turn the badge on.
    /// </summary>
    public bool displayInfoIcon { get; private set; }

    public IEnumerator Init(Transform parent, GameManager gameManager, CommonHeader header, CommonFooter footer, EventDetailResponseJSON json)
    {
        this.parent = parent;
        this.gameManager = gameManager;
        this.header = header;
        this.footer = footer;
        this.json = json;

        displayInfoIcon = false;

        canvasGroup = GetComponent<CanvasGroup>();

        // User.get リクエスト送ってyメールBoxに未読の情報あったらアイコン操作
        GameAPIRequest<UserGetResponseJSON> request = gameManager.api.Post(new UserGetRequestJSON());
        yield return request.Send();
        // The user result is applied to gameManager.data before the badge and the screenshot view
        // are set from the same response.
        gameManager.data.Apply(request.result);

        ShowInfoIcon(request.result.response.number_of_unread > 0);

        // ScreenshotViewの初期化
        screenshotView.Init(request.result.response.user_id);

        yield return eventButtonView.Init(parent, gameManager, json, null);
        yield return noticeBannerView.Init(gameManager);
    }

    /// <summary>
    /// The interface version has no parent, header or footer parameters, so it reuses those stored
    /// by an earlier call to the public Init; unread_messages and areaMapScene are ignored.
    /// </summary>
    IEnumerator IButtonView.Init(GameManager gameManager, int unread_messages, EventDetailResponseJSON json, AreaMapScene areaMapScene)
    {
        return Init(parent, gameManager, header, footer, json);
    }

    public void ShowInfoIcon(bool isShowing)
    {
        displayInfoIcon = isShowing;
        mailBoxInfoIcon.SetActive(displayInfoIcon);
    }

    public void OnClickShareButton()
    {
        StartCoroutine(OnClickShareButtonInternal());
    }

    /// <summary>
    /// The header and footer are hidden, and this panel is made transparent and non-interactive,
    /// while the screenshot view is open. All of it is restored once that view deactivates itself.
    /// </summary>
    private IEnumerator OnClickShareButtonInternal()
    {
        // 一時的に非表示にする
        header.gameObject.SetActive(false);
        footer.gameObject.SetActive(false);
        canvasGroup.alpha = 0f;
        canvasGroup.interactable = false;

        yield return screenshotView.Open(parent, gameManager);

        // ここで再表示する
        header.gameObject.SetActive(true);
        // Init is called again on the re-enabled header, with the same arguments MypageScene.Enter
        // uses.
        header.Init(parent, gameManager, this);
        footer.gameObject.SetActive(true);
        canvasGroup.alpha = 1f;
        canvasGroup.interactable = true;
    }

    public void OnClickFriendsButton()
    {
        StartCoroutine(OnClickFriendsButtonInternal());
    }

    private IEnumerator OnClickFriendsButtonInternal()
    {
        yield return Instantiate(friendListModalPrefab)
            .GetComponent<FriendListModal>().Init(gameManager)
            .Open(parent);
    }

    public void OnClickRankingButton()
    {
        StartCoroutine(OnClickRankingButtonInternal());
    }

    /// <summary>
    /// Relies on json from Init; the ranking modal receives the event list fetched for the scene.
    /// </summary>
    private IEnumerator OnClickRankingButtonInternal()
    {
            yield return Instantiate(rankingModalPrefab)
                .GetComponent<RankingModal>().Init(gameManager)
                .Open(parent, json.response.event_list);
        }

    public void OnClickMailboxButton()
    {
        StartCoroutine(OnClickMailboxButtonInternal());
    }

        private IEnumerator OnClickMailboxButtonInternal()
    {
        // ここで受け取ってメールボックスを開けてもいいが、いまは分けるでよさげ。
        // 企画さんの指示です。
        var mailBox = Instantiate(mailboxModalPrefab).GetComponent<MailBoxModalContainer>().Init(gameManager, false);
        yield return mailBox.Open(parent);
        // After the mailbox closes, the badge takes whatever displayInfoIcon the mailbox modal
        // reports, so reading mail there can change it here.
        displayInfoIcon = mailBox.displayInfoIcon;
        mailBoxInfoIcon.SetActive(displayInfoIcon);
    }

    public void OnClickStrollButton()
    {
        StartCoroutine(ChangeStrollSceneAfterSeconds());
    }

    private IEnumerator ChangeStrollSceneAfterSeconds()
    {
        var loading = gameManager.modal.CreateLoading();
        loading.Open(parent, true); // アニメーションをSkipできるように

        // 通常時のパラチカ多すぎて再現に時間かかりまくったので、ここに0.25s足すことで対応
        yield return new WaitForSeconds(0.25f);

        // The scene change is requested before the overlay is closed, so the overlay stays up
        // until ChangeScene returns.
        gameManager.scene.ChangeScene(GameSceneName.Stroll);
        loading.Close();
    }

    public void OnClickMovieButton()
    {
        StartCoroutine(OnClickMovieButtonInternal());
    }

    private IEnumerator OnClickMovieButtonInternal()
    {
        // The movie modal receives this view as well; the coroutine ends when that modal's Open
        // does.
        yield return Instantiate(movieModalPrefab)
            .GetComponent<MovieModal>().Open(parent, gameManager, this);
    }

    public void OnClickDradavanFriendsButton()
    {
        StartCoroutine(ChangeDradavanFriendSceneAfterSeconds());
    }

    /// <summary>
    /// Same loading-and-delay sequence as the stroll transition, ending in the DradavanFriends
    /// scene.
    /// </summary>
    private IEnumerator ChangeDradavanFriendSceneAfterSeconds()
    {
        var loading = gameManager.modal.CreateLoading();
        loading.Open(parent, true); // アニメーションをSkipできるように

        // 通常時のパラチカ多すぎて再現に時間かかりまくったので、ここに0.25s足すことで対応
        yield return new WaitForSeconds(0.25f);

        gameManager.scene.ChangeScene(GameSceneName.DradavanFriends);
        loading.Close();
    }
}
