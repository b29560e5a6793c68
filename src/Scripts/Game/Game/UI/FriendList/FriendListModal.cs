/*
 * Friend list dialog with three tabs: friends, follows and followers. Each tab is a Tabs record
 * holding its toggle, its scroll view and an IFriendListController that fetches its rows. Init
 * must run first to store gameManager, set labels and assign each tab its type. Open then loads
 * the friend tab under a loading overlay before showing. The other tabs load through LoadContent
 * on their first toggle, later toggles only re-render, and the shared isLoading flag lets only one
 * tab load run at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;

public class FriendListModal : IModal {
    [Serializable]
    public class Tabs {
        public Toggle toggle;
        public Text titleText;
        public GameObject scrollViewObj;
        public IFriendListController controller;
        public ScrollRect scrollRect;
        /// <summary>
        /// Page size sent with each list request.
        /// </summary>
        public int limit = 5;
        public int offset = 0;
        public FriendListTabType tabType;
        /// <summary>
        /// Set after the controller's first load finishes; ChangeTab uses it to decide between
        /// loading and re-rendering.
        /// </summary>
        public bool isLoaded = false;
        public bool isNextLoad = true;
        [NonSerialized]
        public PlayFriendsListResponseJSON.Response[] dataList = new PlayFriendsListResponseJSON.Response[]{};
    }
    /// <summary>
    /// The numeric values are sent as the tab type in PlayFriendsListRequestJSON.
    /// </summary>
    public enum FriendListTabType {
        Friend = 1,
        Follow = 2,
        Follower = 3,
    }

    private bool isLoading = false;

    [SerializeField]
    private GameObject tutorialManager;

    [Header("LocalizeTextList")]
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text closeBtnText;
    [SerializeField]
    private Text inviteBtnText;
    [Header("Prefab")]
    [SerializeField]
    private Tabs friendListTab;
    [SerializeField]
    private Tabs followListTab;
    [SerializeField]
    private Tabs followerListTab;

    private GameManager gameManager;
    private Transform parent;

    public FriendListModal Init(GameManager gameManager) {
        this.gameManager = gameManager;

        gameManager.text.SetRawText(titleText, "フレンド", 38, false);
        gameManager.text.SetText(closeBtnText, "CLOSE", 38, false);
        gameManager.text.SetRawText(inviteBtnText, "友達を招待する", 24, false);

        gameManager.text.SetRawText(friendListTab.titleText, "友だち", 23, false);
        gameManager.text.SetRawText(followListTab.titleText, "フォロー", 23, false);
        gameManager.text.SetRawText(followerListTab.titleText, "フォロワー", 23, false);

        friendListTab.tabType = FriendListTabType.Friend;
        followListTab.tabType = FriendListTabType.Follow;
        followerListTab.tabType = FriendListTabType.Follower;
        return this;
    }
    public IEnumerator Open(Transform parent) {
        // parent is stored before any load because LoadContent opens its overlay under it.
        this.parent = parent;
        var loading = gameManager.GetComponent<ModalFactory>().CreateLoading();
        loading.Open(parent, false);

        yield return LoadContent(friendListTab);
        friendListTab.isLoaded = true;
        transform.SetParent(parent, false);

        loading.Close();
        yield return Show();
        yield return new WaitWhile(() => isOpening);
    }
    private IEnumerator ChangeTab(Tabs tab) {
        // Toggle handlers also fire for the tab being switched off, which only hides its view and
        // dims its title.
        if (!tab.toggle.isOn) {
            tab.scrollViewObj.SetActive(false);
            tab.titleText.color = Config.Colors.BROWN;
            yield break;
        }
        tab.scrollViewObj.SetActive(true);
        tab.titleText.color = Config.Colors.ORANGE;

        // While another tab's load is running, this takes the re-render branch instead; the tab
        // stays unloaded and loads on a later toggle.
        if(!tab.isLoaded && !isLoading) {
            yield return LoadContent(tab);
            tab.isLoaded = true;
        }
        else {
            tab.controller.RenderScrollContent();
        }
    }
    /// <summary>
    /// The same user can appear in more than one tab, so each tab's controller updates its own
    /// matching rows.
    /// </summary>
    public void CheckAllNodesSendBtn (string id) {
        friendListTab.controller.InactivateSendBtn(id);
        followListTab.controller.InactivateSendBtn(id);
        followerListTab.controller.InactivateSendBtn(id);
    }
    public void OnChangeFriendTab() {
        StartCoroutine(ChangeTab(friendListTab));
    }
    public void OnChangeFollowTab() {
        StartCoroutine(ChangeTab(followListTab));
    }
    public void OnChangeFollowerTab() {
        StartCoroutine(ChangeTab(followerListTab));
    }
    public void OnInviteBtn() {
    }
    public void OnCloseBtn() {
        StartCoroutine(Hide(true));
    }

    IEnumerator LoadContent(Tabs tab) {
        // Cleared only after the controller's Init has fetched its first page.
        isLoading = true;
        var loading = gameManager.modal.CreateLoading();
        loading.Open(parent, false);
        yield return tab.controller.Init(tab, gameManager, parent, this);
        loading.Close();

        isLoading = false;
    }
}
