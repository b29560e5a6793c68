/*
 * Shows a paged campaign list in a modal. Open sets the localized labels and wires the scroll
 * view's expand event to CallApi, so scrolling to the end requests the next page. It loads the
 * first page before attaching and showing the modal, then waits until the modal closes. Clicking a
 * row loads that campaign's detail images into a separate detail panel. Closing can record today's
 * date when the "don't show today" toggle is on.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CampaignListModal : IModal
{
    [Header("Modal")]
    [SerializeField] GameObject campaignListElementPrefab;

    [SerializeField] ModalScrollView scrollView;
    [SerializeField] GameObject nodePrefab;
    [SerializeField] Transform contentTF;
    [SerializeField] ScrollRect scrollRect;
    [SerializeField] Toggle dontShowTodayToggle;
    [SerializeField] GameObject detail;
    [SerializeField] Image detailImage;
    [SerializeField] Image detailBackground;
    [SerializeField] ScrollRect detailScroll;

    [Header("Localization")]
    [SerializeField] Text titleText;
    [SerializeField] Text dontShowTodayText;
    [SerializeField] Text closeButtonText;
    [SerializeField] Text detailCloseButtonText;
    /// <summary>
    /// Page size for each list request; also the threshold for detecting the last page.
    /// </summary>
    int limit = 20;
    /// <summary>
    /// Start index of the next page; it advances by limit after every request.
    /// </summary>
    int offset = 0;
    /// <summary>
    /// Cleared once a page comes back short, which stops all further requests.
    /// </summary>
    bool isNextLoad = true;

    GameManager gameManager;
    Transform parent;
    ModalScrollViewEvent onExpandContent;

    public IEnumerator Open(Transform parent, GameManager gameManager, bool showToggle)
    {
        this.gameManager = gameManager;
        this.parent = parent;

        // The toggle's parent row is hidden entirely when the caller does not want the "don't show
        // today" option.
        dontShowTodayToggle.transform.parent.gameObject.SetActive(showToggle);
        gameManager.text.SetText(titleText, "CAMPAIGN", 36, false);
        gameManager.text.SetText(dontShowTodayText, "DONT_SHOW_TODAY", 28, false);
        gameManager.text.SetText(closeButtonText, "CLOSE", 36, false);
        gameManager.text.SetText(detailCloseButtonText, "CLOSE", 36, false);

        // NoticeNodeListViewの初期化
        onExpandContent = scrollView.Init(nodePrefab, gameManager, contentTF, scrollRect, this, parent);
        // Every later expand event fetches one more page through CallApi.
        onExpandContent.AddListener(CallApi);
        // The first page is loaded before the modal is parented and shown, so it opens already
        // filled.
        yield return CallApiInternal();

        transform.SetParent(parent, false);
        yield return Show();
        // Open only finishes after the modal stops opening, so callers can yield on it until the
        // user closes it.
        yield return new WaitWhile(() => isOpening);
    }

    public void OnClickElement(NoticeData data)
    {
        StartCoroutine(OnClickElementInternal(data));
    }

    IEnumerator OnClickElementInternal(NoticeData data)
    {
        var _loading = gameManager.modal.CreateLoading();
        _loading.Open(this.parent, false);

        // Resets the detail scroll to the top for each newly opened campaign.
        detailScroll.verticalNormalizedPosition = 1f;

        // Both image names must be present; if either is empty, no image is loaded and the panel
        // opens with the sprites it already held.
        if (!string.IsNullOrEmpty(data.detail.background) && !string.IsNullOrEmpty(data.detail.content))
        {
            WebRequestUtil.TextureRequest _requestThumbnail = new WebRequestUtil.TextureRequest(Config.MediaURLWithHost + "/images/campaign/modal/" + data.detail.content);
            yield return _requestThumbnail.Send();
            detailImage.sprite = _requestThumbnail.sprite;
            detailImage.SetNativeSize();

            WebRequestUtil.TextureRequest _requestBackgroung = new WebRequestUtil.TextureRequest(Config.MediaURLWithHost + "/images/campaign/modal/" + data.detail.background);
            yield return _requestBackgroung.Send();
            detailBackground.sprite = _requestBackgroung.sprite;
            detailBackground.SetNativeSize();
        }
        
        // The loading overlay is closed only after both downloads finish, then the panel is
        // revealed.
        _loading.Close();
        detail.SetActive(true);
    }

    public void OnClickCloseButton()
    {
        if (dontShowTodayToggle.isOn)
        {
            // Stores today's date as a short date string; the setting is only written when the
            // toggle is on.
            gameManager.saveData.CampaignDontShowToday = System.DateTime.Today.ToShortDateString();
        }
        StartCoroutine(Hide(true));
    }

    public void OnClickDetailCloseButton()
    {
        detail.SetActive(false);
    }

    private void CallApi()
    {
        StartCoroutine(CallApiInternal());
    }

    private IEnumerator CallApiInternal()
    {
        // 次読み込むか判定にはりました
        if (isNextLoad)
        {
            LoadingModal loading = gameManager.GetComponent<ModalFactory>().CreateLoading();
            loading.Open(parent, false);

            // The request always asks for the "android" list, with the current offset and limit.
            GameAPIRequest<NoticeListResponseJSON> _androidrequest = gameManager.api.Post(new NoticeListRequestJSON("android", 1, offset, limit));
            yield return _androidrequest.Send();

            // 最後だったら次読み込まないフラグ立てます
            offset += limit;
            if (_androidrequest.result.response.results.Length < limit)
            {
                isNextLoad = false;
            }

            foreach (NoticeListResponseJSON.Result result in _androidrequest.result.response.results)
            {
                scrollView.Add(result);
            }
            // Content height is recalculated once after all rows of the page are added, not per
            // row.
            scrollView.SetContentHeight();

            loading.Close();
        }
    }

}
