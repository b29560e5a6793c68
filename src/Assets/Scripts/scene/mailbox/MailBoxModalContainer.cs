/*
 * Drives a three-tab mailbox modal for presents, messages and likes. Open loads the present tab,
 * hides unread badges using the counts that load returns, and then attaches and shows the modal.
 * Tab toggles run ChangeTabs, which recolours the tab, loads its controller once through
 * LoadContent or re-renders it, and shows a placeholder when the chosen list is empty. Each Tabs
 * instance is handed to its controller, which writes paging state and unread counts back into it.
 * Init must come before Open, and Open before the tab handlers, because those two set gameManager
 * and parent.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class MailBoxModalContainer : MonoBehaviour
{
    /// <summary>
    /// Holds per-tab UI plus paging state shared with the tab's controller. offset counts the rows
    /// fetched, limit is the page size, and isNextLoad turns false after a page shorter than limit.
    /// </summary>
    [System.Serializable]
    public class Tabs
    {
        public enum MailBoxType
        {
            PRESENT,
            MESSAGE,
            LIKE
        }

        public Toggle toggle;
        public Text tabText;
        public GameObject scrollContent;
        public MailBoxType mailBoxType;
        public ScrollRect scrollRect;
        public GameObject infoIcon;
        public IMailBoxController controller;

        /// <summary>
        /// Filled by the present controller for the tab it was given, so only giftTab holds these
        /// counts.
        /// </summary>
        public int message_unread;
        public int present_unread;
        public int like_unread;
        public int offset;
        public bool isLoaded;
        public int limit = 10;
        public bool isNextLoad = true;
    }

    [System.Serializable]
    public class Controllers
    {
        public PresentBoxController presentBox;
        public MessageBoxController messageBox;
        public LikeBoxController likeBox;
    }

    [SerializeField]
    private IModal mailBoxModal;

    [SerializeField]
    private Image multipleReceiveBtn;

    /// <summary>
    /// Set during LoadContent so that two tabs never load at once.
    /// </summary>
    private bool isLoading = false;

	[Header("LocalizeTextList")]

    [SerializeField]
    private Text titleText;

    [SerializeField]
    private Text closeBtnText;

    [SerializeField]
    private Text multipleReceiveBtnText;

    [SerializeField]
    private Text giftDescriptionText;

    [SerializeField]
    private Tabs giftTab;

    [SerializeField]
    private Tabs messageTab;

    [SerializeField]
    private Tabs likeTab;

    [SerializeField]
    private Controllers controllers;

    [SerializeField]
    private GameObject noneViewObj;

    [SerializeField]
    private Text noneText;

    public bool displayInfoIcon { get; private set; }

    private GameManager gameManager;
    private Transform parent;
    private bool isAreaMap = false;

    /// <summary>
    /// Returns this so that creation and Init can be chained.
    /// </summary>
    public MailBoxModalContainer Init(GameManager gameManager, bool isAreaMap)
    {
        this.gameManager = gameManager;
        this.isAreaMap = isAreaMap;
        displayInfoIcon = true;

        gameManager.text.SetRawText(
            multipleReceiveBtnText,
            "10" + gameManager.text.GetText("RECEIVE_MULTIPLE"),
            24
        );

        gameManager.text.SetText(
            closeBtnText,
            "CLOSE",
            36
        );

        gameManager.text.SetText(
            giftDescriptionText,
            "GIFT_DESCRIPTION",
            24,
            true
        );

        return this;
    }

    /// <summary>
    /// parent is set first because LoadContent opens its loading overlay under it and passes it to
    /// the controller.
    /// </summary>
    public IEnumerator Open(Transform parent)
    {
        this.parent = parent;

        yield return ChangeTabs(giftTab);
        giftTab.isLoaded = true;
        // Must follow the present load, because that request fills the unread counts.
        SetInfoIcon();

        transform.SetParent(parent, false);
        yield return mailBoxModal.Show();

        yield return new WaitWhile(() => mailBoxModal.isOpening);
    }

    /// <summary>
    /// Hides each badge whose count is zero or less; the other badges keep their scene state.
    /// </summary>
    private void SetInfoIcon()
    {
        if (giftTab.present_unread <= 0)
        {
            giftTab.infoIcon.SetActive(false);
        }

        if (giftTab.message_unread <= 0)
        {
            messageTab.infoIcon.SetActive(false);
        }

        if (giftTab.like_unread <= 0)
        {
            likeTab.infoIcon.SetActive(false);
        }
    }

    /// <summary>
    /// An unselected tab is only hidden and recoloured, so running this for all three tabs leaves
    /// just the selected one visible.
    /// </summary>
    private IEnumerator ChangeTabs(Tabs tab)
    {
        if (!tab.toggle.isOn)
        {
            tab.scrollContent.SetActive(false);
            tab.tabText.color = Config.Colors.BROWN;
            yield break;
        }

        tab.scrollContent.SetActive(true);
        tab.tabText.color = Config.Colors.ORANGE;
        noneViewObj.SetActive(false);

        bool isPresentTab = tab.mailBoxType == Tabs.MailBoxType.PRESENT;
        giftDescriptionText.enabled = isPresentTab;
        multipleReceiveBtn.enabled = isPresentTab;

        // If another tab is mid-load, this one only re-renders and stays unloaded, so a later
        // switch will load it.
        if (!tab.isLoaded && !isLoading)
        {
            yield return LoadContent(tab);
            tab.isLoaded = true;
        }
        else
        {
            tab.controller.RenderScrollContent();
        }

        int presentCount = controllers.presentBox.GetListLength();
        int messageCount = controllers.messageBox.GetListLength();
        int likeCount = controllers.likeBox.GetListLength();

        string _message = string.Empty;

        if (tab.mailBoxType == Tabs.MailBoxType.PRESENT && presentCount <= 0)
        {
            tab.infoIcon.SetActive(false);
            _message = "プレゼントが\nありません";
            multipleReceiveBtn.enabled = false;
            giftDescriptionText.enabled = false;
        }
        else if (tab.mailBoxType == Tabs.MailBoxType.MESSAGE && messageCount <= 0)
        {
            tab.infoIcon.SetActive(false);
            _message = "メッセージが\nありません";
        }
        else if (tab.mailBoxType == Tabs.MailBoxType.LIKE && likeCount <= 0)
        {
            tab.infoIcon.SetActive(false);
            _message = "いいね\nされていません";
        }

        // For example, 0 presents, 0 messages and 2 unread likes gives true.
        displayInfoIcon = presentCount + messageCount + tab.like_unread > 0;

        // Only the selected tab with an empty list sets a message, and that message replaces its
        // scroll content with the placeholder.
        if (_message != string.Empty)
        {
            tab.scrollContent.SetActive(false);
            noneViewObj.SetActive(true);
            noneText.text = _message;

            gameManager.text.SetRawText(
                noneText,
                _message,
                28
            );
        }
    }

    /// <summary>
    /// Controllers call this when their list empties; each coroutine checks its own toggle.
    /// </summary>
    public void OnChangeTabs()
    {
        StartCoroutine(ChangeTabs(giftTab));
        StartCoroutine(ChangeTabs(messageTab));
        StartCoroutine(ChangeTabs(likeTab));
    }

    public void OnMessageTab()
    {
        StartCoroutine(ChangeTabs(messageTab));
    }

    public void OnPresentTab()
    {
        StartCoroutine(ChangeTabs(giftTab));
    }

    public void OnLikeTab()
    {
        StartCoroutine(ChangeTabs(likeTab));
    }

    public void OnClose()
    {
        StartCoroutine(mailBoxModal.Hide(true));
    }

    /// <summary>
    /// The position is ignored; every scroll event re-renders the nodes.
    /// </summary>
    public void OnGiftScroll(Vector2 pos)
    {
        giftTab.controller.RenderScrollContent();
    }

    public void OnMessageScroll(Vector2 pos)
    {
        messageTab.controller.RenderScrollContent();
    }

    public void OnLikeScroll(Vector2 pos)
    {
        likeTab.controller.RenderScrollContent();
    }

    private IEnumerator LoadContent(Tabs tab)
    {
        isLoading = true;
        LoadingModal loading = gameManager.modal.CreateLoading();
        loading.Open(parent, false);
        yield return tab.controller.Init(mailBoxModal, tab, gameManager, parent, isAreaMap);
        loading.Close();
        isLoading = false;
    }
}
