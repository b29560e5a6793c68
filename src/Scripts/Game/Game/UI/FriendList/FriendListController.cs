/*
 * Pages one friend-list tab's rows into a ModalScrollView. Init hooks the scroll view's expand
 * event to CallApi and loads the first page, and each later page comes through CallApi. Paging
 * state lives on the Tabs object shared with FriendListModal, so offset and isNextLoad persist
 * across tab switches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class FriendListController : IFriendListController {
    [SerializeField]
    private ModalScrollView scrollView;

    private FriendListModal.Tabs tab;

    private GameManager gameManager;

    private ModalScrollViewEvent onExpandContent;

    private List<IModalScrollViewData> dataList = new List<IModalScrollViewData>();

    private bool isLoading = false;

    public override IEnumerator Init(FriendListModal.Tabs tab, GameManager gameManager, Transform canvasTF, FriendListModal modal) {
        this.tab = tab;
        this.gameManager = gameManager;

        // nodePrefab and contentTransform are the inspector fields inherited from
        // IFriendListController.
        onExpandContent = scrollView.Init(nodePrefab, gameManager, contentTransform, tab.scrollRect, modal, canvasTF);
        onExpandContent.AddListener(CallApi);

        yield return CallApiInternal();
    }

    public override void RenderScrollContent() {
        scrollView.Render();
    }

    private void CallApi () {
        StartCoroutine(CallApiInternal());
    }

    /// <summary>
    /// Adds 30 to remaining_time on each row in this tab whose user_id matches, so FriendNode shows
    /// it as sent, since send is offered only at 0 or less; e.g. 0 becomes 30.
    /// </summary>
    public override void InactivateSendBtn(string id) {
        dataList = scrollView.dataList;
        foreach (IModalScrollViewData data in scrollView.dataList) {
            PlayFriendsListResponseJSON.Response response = data as PlayFriendsListResponseJSON.Response;
            if (response.user_id == id) {
                response.remaining_time += 30;
            }
            scrollView.dataList = dataList;
        }
    }

    private IEnumerator CallApiInternal() {
        // isLoading stops a second request while one is pending, and a cleared isNextLoad ends
        // paging.
        if (tab.isNextLoad && !isLoading) {
            isLoading = true;
            var request = gameManager.api.Post(new PlayFriendsListRequestJSON((int)tab.tabType, tab.offset, tab.limit));
            yield return request.Send();

            // The offset moves by the rows actually returned, and a short page marks the end; e.g.
            // with limit 5, a 3-row reply adds 3 to offset and stops further loads.
            tab.offset += request.result.response.Length;
            if (request.result.response.Length < tab.limit) tab.isNextLoad = false;

            foreach (var friend in request.result.response) {
                scrollView.Add(friend);
            }
            isLoading = false;
            scrollView.SetContentHeight();
        }
    }
}
