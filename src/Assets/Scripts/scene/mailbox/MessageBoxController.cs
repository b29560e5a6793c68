/*
 * Lists mailbox messages in a paged scroll view and handles the buttons on each node. Init wires
 * the scroll view and fetches the first page. Reaching the end of the scroll raises the expand
 * event, which pulls the next page using the tab's offset and limit. Receiving, replying and
 * deleting each call the server and then remove the message locally through DeleteMessageFromList.
 * That removal may fetch more rows or tell the container to show its empty view.
 */
using System.Collections;
using System.Linq;

using UnityEngine;

public class MessageBoxController : IMailBoxController
{
    [SerializeField]
    private GameObject confirmSendHeartModalPrefab;

    [SerializeField]
    private GameObject nodePrefab;

    [SerializeField]
    private Transform contentTransform;

    [SerializeField]
    private GameObject mailBoxModalObj;

    private MailBoxModal modal;
    private MailBoxModalContainer.Tabs tab;

    private GameManager gameManager;
    private Transform parentTop;

    private ModalScrollViewEvent onExpandContent;

    /// <summary>
    /// Registers CallApi on the scroll view's expand event, then waits for the first page inline so
    /// that ChangeTabs sees the loaded list.
    /// </summary>
    public override IEnumerator Init(IModal modal, MailBoxModalContainer.Tabs tab, GameManager gameManager, Transform parentTop, bool isAreaMap)
    {
        this.modal = modal as MailBoxModal;
        this.tab = tab;
        this.gameManager = gameManager;
        this.parentTop = parentTop;
        onExpandContent = scrollView.Init(nodePrefab, gameManager, contentTransform, tab.scrollRect, modal, parentTop, null, this);
        onExpandContent.AddListener(CallApi);
        yield return CallApiInternal();
    }

    private void CallApi()
    {
        StartCoroutine(CallApiInternal());
    }

    /// <summary>
    /// Does nothing once isNextLoad is false. For example, with limit 10, pages of 10 and then 4
    /// rows leave offset at 14 and stop further requests.
    /// </summary>
    private IEnumerator CallApiInternal()
    {
        if (tab.isNextLoad)
        {
            GameAPIRequest<ListMessageResponseJSON> _request = gameManager.api.Post(new ListMessageRequestJSON(tab.offset, tab.limit, 1));
            yield return _request.Send();

            tab.offset += _request.result.response.list.Length;

            if (_request.result.response.list.Length < tab.limit)
            {
                tab.isNextLoad = false;
            }

            foreach (ListMessageResponseJSON.List data in _request.result.response.list)
            {
                scrollView.Add(data);
            }

            scrollView.SetContentHeight();
        }
    }

    /// <summary>
    /// Matches on message_id; a duplicate id would make SingleOrDefault throw. The row index is
    /// then found by reference. offset drops by one so it keeps counting the rows held locally. The
    /// view update runs even when no row matched.
    /// </summary>
    public override void DeleteMessageFromList(string id)
    {
        IModalScrollViewData _data = scrollView.dataList.Where(message => (message as ListMessageResponseJSON.List).message_id == id).SingleOrDefault();

        if (_data != null)
        {
            int removeIndex = scrollView.dataList.Select((item, index) => new { index, item }).Where(item => item.item == _data).SingleOrDefault().index;
            scrollView.DeleteFromDataList(removeIndex);
            tab.offset--;
        }

        StartCoroutine(UpdateViewContent());
    }

    /// <summary>
    /// When the list holds one page or less, this tops it up from the server if more pages remain.
    /// If the list is still empty, it asks the container to recheck all tabs, which shows the
    /// placeholder.
    /// </summary>
    private IEnumerator UpdateViewContent()
    {
        RenderScrollContent();

        if (GetListLength() <= tab.limit)
        {
            if (tab.isNextLoad)
            {
                yield return CallApiInternal();
            }

            if (GetListLength() <= 0)
            {
                modal.container.OnChangeTabs();
            }
        }
    }

    /// <summary>
    /// Adds 30 to remaining_time on every loaded message from this user. For a non-negative
    /// starting value, MessageBoxNode.Show then sees a value above zero and hides that user's SEND
    /// buttons.
    /// </summary>
    private void CheckSendBtnOff(int id)
    {
        ListMessageResponseJSON.List[] messageList = scrollView.dataList.Select(Item => Item as ListMessageResponseJSON.List)
                                                                        .Where(data => data.user_id == id)
                                                                        .ToArray();

        foreach (ListMessageResponseJSON.List _data in messageList)
        {
            _data.remaining_time += 30;
        }

        scrollView.SetContentHeight();
    }

    public void OnGetBtn(ListMessageResponseJSON.List data, string _itemName)
    {
        StartCoroutine(GetInternal(data, _itemName));
    }

    private IEnumerator GetInternal(ListMessageResponseJSON.List data, string _itemName)
    {
        LoadingModal loading = gameManager.modal.CreateLoading();
        loading.Open(parentTop, false);

        if (gameManager.api == null)
        {
            Debug.Log("ERROR : API Manager がありません");
            yield break;
        }

        // Goods of type 1 are refused while the heart count is at or above maxHeart; the alert is
        // shown and the message stays in the list.
        if (data.goods.type == 1 && gameManager.data.heart >= gameManager.data.maxHeart)
        {
            yield return gameManager.modal.CreateAlert().OpenWithRawText(parentTop, _itemName + "がいっぱいで受け取れないよ");
        }
        else
        {
            GameAPIRequest<MessageReceiveResponseJSON> _request = gameManager.api.Post(new MessageReceiveRequestJSON(data.message_id));
            yield return _request.Send();

            // Applies the server result to the player data before the alert, then drops the
            // received message from the list.
            gameManager.data.Apply(_request.result);
            yield return gameManager.modal.CreateAlert().OpenWithRawText(parentTop, (_itemName + "x" + data.goods.give_count + "個").ChangeColor("#ff0156") + "\nをもらいました！");

            DeleteMessageFromList(data.message_id);
        }

        loading.Close();

        yield return null;
    }

    public void OnVisitBtn(ListMessageResponseJSON.List data)
    {
        StartCoroutine(VisitBtnProcess(data));
    }

    private IEnumerator VisitBtnProcess(ListMessageResponseJSON.List data)
    {
        ConfirmModalContainer confirm = gameManager.modal.CreateConfirm();

        // The message is deleted on the server only after confirmation, and the scene change
        // follows that request.
        yield return confirm.OpenWithRawText(parentTop, data.name + "さんの\n庭を訪問しますか？");

        if (confirm.isOK)
        {
            LoadingModal _loading = gameManager.modal.CreateLoading();
            _loading.Open(parentTop, false);

            GameAPIRequest<MessageDeleteResponseJSON> _request = gameManager.api.Post(new MessageDeleteRequestJSON(data.message_id));
            yield return _request.Send();

            _loading.Close();

            gameManager.scene.ChangeScene(GameSceneName.Visit, new VisitScene.Parameter(data.user_id));
        }
    }

    public void OnSendBtn(ListMessageResponseJSON.List data)
    {
        StartCoroutine(SendInternal(data));
    }

    private IEnumerator SendInternal(ListMessageResponseJSON.List data)
    {
        LoadingModal loading = gameManager.modal.CreateLoading();
        loading.Open(parentTop, false);

        if (gameManager.api == null)
        {
            Debug.Log("ERROR : API Manager がありません");
            yield break;
        }

        ConfirmModalContainer confirmModal = gameManager.modal.CreateConfirm();
        yield return confirmModal.OpenWithRawText(parentTop, "ハートを送りますか？");

        if (confirmModal.isOK)
        {
            MessageReplyRequestJSON.Request _request = new MessageReplyRequestJSON.Request();
            _request.message_id = data.message_id;
            // 1 is the only approval value this code sends.
            _request.approval = 1;

            GameAPIRequest<MessageReplyResponseJSON> _requestReply = gameManager.api.Post(new MessageReplyRequestJSON(_request));
            yield return _requestReply.Send();

            // A status above 1 is handled as a failure: the server's message is shown and the
            // message stays listed.
            if (_requestReply.result.status > 1)
            {
                loading.Close();
                yield return gameManager.modal.CreateAlert().OpenWithRawText(parentTop, _requestReply.result.message);
                yield break;
            }

            yield return Instantiate(confirmSendHeartModalPrefab).GetComponent<ConfirmSendHeartModal>().Init(gameManager, parentTop).Open();

            // Runs before the delete so that the same user's other requests have their SEND button
            // hidden once the list re-renders.
            CheckSendBtnOff(data.user_id);
            DeleteMessageFromList(data.message_id);
        }
        loading.Close();
    }

    /// <summary>
    /// Changes scene directly, with no confirmation and no server call.
    /// </summary>
    public void OnFollowBtn(int user_id)
    {
        gameManager.scene.ChangeScene(GameSceneName.Visit, new VisitScene.Parameter(user_id));
    }
}
