/*
 * Lists presents in a paged scroll view and handles receiving them one at a time or all at once.
 * Each page request also returns unread counts for presents, messages and likes, and these are
 * written into the tab for the container's badges. Receiving removes rows locally and decrements
 * the tab offset. When the list empties, the container is told to recheck its tabs so the
 * placeholder shows. isAreaMap, set in Init, decides what a full-hearts refusal offers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PresentBoxController : IMailBoxController
{
    [SerializeField]
    private GameObject receivedItemListModal;

    [SerializeField]
    private GameObject nodePrefab;

    [SerializeField]
    private Transform contentTransform;

    [SerializeField]
    private MailBoxModalContainer mailBoxModal;

    private MailBoxModal modal;
    private MailBoxModalContainer.Tabs tab;

    private GameManager gameManager;
    private Transform parentTop;
    private bool isAreaMap;

    private ModalScrollViewEvent onExpandContent;

    /// <summary>
    /// The first page is awaited inline so the container can count rows right after LoadContent.
    /// </summary>
    public override IEnumerator Init(IModal modal, MailBoxModalContainer.Tabs tab, GameManager gameManager, Transform parentTop, bool isAreaMap)
    {
        this.modal = modal as MailBoxModal;
        this.tab = tab;
        this.gameManager = gameManager;
        this.parentTop = parentTop;
        this.isAreaMap = isAreaMap;
        onExpandContent = scrollView.Init(nodePrefab, gameManager, contentTransform, tab.scrollRect, modal, parentTop, null, this);
        onExpandContent.AddListener(CallApi);
        yield return CallApiInternal();

        Debug.Log(GetListLength());
    }

    private void CallApi()
    {
        StartCoroutine(CallApiInternal());
    }

    /// <summary>
    /// Unread counts are overwritten on every page, so they reflect the latest response. Paging
    /// works as in the message list: for example, limit 10 and a 3-row reply set offset to 3 and
    /// stop loading.
    /// </summary>
    private IEnumerator CallApiInternal()
    {
        if (tab.isNextLoad)
        {
            GameAPIRequest<ListPresentResponseJSON> _request = gameManager.api.Post(new ListPresentRequestJSON(tab.offset, tab.limit, 1));
            yield return _request.Send();

            tab.message_unread = _request.result.response.unread.messages;
            tab.present_unread = _request.result.response.unread.presents;
            tab.like_unread = _request.result.response.unread.likes;
            tab.offset += _request.result.response.list.Length;

            if (_request.result.response.list.Length < tab.limit)
            {
                tab.isNextLoad = false;
            }

            foreach (ListPresentResponseJSON.List data in _request.result.response.list)
            {
                scrollView.Add(data);
            }

            scrollView.SetContentHeight();
        }
    }

    /// <summary>
    /// Works like the message version: duplicate ids would make SingleOrDefault throw, offset drops
    /// by one per removed row, and the view update runs even if nothing matched.
    /// </summary>
    public override void DeleteMessageFromList(string id)
    {
        IModalScrollViewData _data = scrollView.dataList.Where(message => (message as ListPresentResponseJSON.List).message_id == id).SingleOrDefault();

        if (_data != null)
        {
            int removeIndex = scrollView.dataList.Select((item, index) => new { index, item }).Where(item => item.item == _data).SingleOrDefault().index;
            scrollView.DeleteFromDataList(removeIndex);
            tab.offset--;
        }

        StartCoroutine(UpdateViewContent());
    }

    /// <summary>
    /// Tops the list up from the server when one page or less remains locally, then hands an empty
    /// list back to the container.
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

    public void OnGetBtn(ListPresentResponseJSON.List data, string _itemName)
    {
        StartCoroutine(GetInternal(data, _itemName));
    }

    private IEnumerator GetInternal(ListPresentResponseJSON.List data, string _itemName)
    {
        LoadingModal loading = gameManager.modal.CreateLoading();
        loading.Open(parentTop, false);

        if (gameManager.api == null)
        {
            Debug.Log("ERROR : API Manager がありません");
            yield break;
        }

        // On the area map the player only sees an alert; elsewhere a confirm offers to move to the
        // AreaMap scene. Either way the present stays in the list.
        if (data.goods.type == 1 && gameManager.data.heart >= gameManager.data.maxHeart)
        {
            if (isAreaMap)
            {
                AlertModal alert = gameManager.modal.CreateAlert();
                yield return alert.OpenWithRawText(parentTop, _itemName + "がいっぱいで受け取れないよ。\nパズルを楽しんでね♪");
            }
            else
            {
                ConfirmModalContainer confirm = gameManager.modal.CreateConfirm();
                yield return confirm.OpenWithRawText(parentTop, _itemName + "がいっぱいで受け取れないよ。\nマップに移動してパズルをプレイ\nしますか？");

                if (confirm.isOK)
                {
                    gameManager.scene.ChangeScene(GameSceneName.AreaMap, null);
                }
            }
        }
        else
        {
            GameAPIRequest<MessageReceiveResponseJSON> _request = gameManager.api.Post(new MessageReceiveRequestJSON(data.message_id));
            yield return _request.Send();

            gameManager.data.Apply(_request.result);
            yield return gameManager.modal.CreateAlert().OpenWithRawText(parentTop, (_itemName + "x" + data.goods.give_count + "個").ChangeColor("#ff0156") + "\nをもらいました！");

            DeleteMessageFromList(data.message_id);
        }

        loading.Close();
    }

    public void OnGetMultipleButton()
    {
        StartCoroutine(OnGetMultipleButtonInternal());
    }

    /// <summary>
    /// Pulls one more page first, if any remain, so the local rows cover as much as possible before
    /// the bulk receive.
    /// </summary>
    private IEnumerator OnGetMultipleButtonInternal()
    {
        LoadingModal _loading = gameManager.modal.CreateLoading();
        _loading.Open(parentTop, false);

        yield return CallApiInternal();

        if (GetListLength() > 0)
        {
            GameAPIRequest<MessageReceiveMultipleResponseJSON> _receiveRequest = gameManager.api.Post(new MessageReceiveMultipleRequestJSON());
            yield return _receiveRequest.Send();

            if (_receiveRequest.result.response.receive_list.Length > 0)
            {
                List<IModalScrollViewData> nodeDataList = new List<IModalScrollViewData>();
                string[] receiveMessageList = _receiveRequest.result.response.receive_list
                                             .Select(message => message.message_id)
                                             .ToArray();

                foreach (string id in receiveMessageList)
                {
                    // An id with no local row adds null, which matches no row below and is
                    // skipped, so offset only drops for rows actually removed.
                    nodeDataList.Add(scrollView.dataList.Where(message => (message as ListPresentResponseJSON.List).message_id == id).SingleOrDefault());
                }

                foreach (IModalScrollViewData nodeData in nodeDataList)
                {
                    var removeNode = scrollView.dataList.Select((item, index) => new { index, item })
                                          .Where(item => item.item == nodeData)
                                          .SingleOrDefault();

                    if (removeNode != null)
                    {
                        scrollView.DeleteFromDataList(removeNode.index);
                        tab.offset--;
                    }
                }

                // Player data is updated before the received-items modal opens, and the view is
                // reset after it closes.
                gameManager.data.Apply(_receiveRequest.result);

                yield return Instantiate(receivedItemListModal).GetComponent<ReceivedItemListModal>().Init(gameManager.text).Open(_receiveRequest.result.response.receive_list, parentTop);

                scrollView.ResetViewContent();

                scrollView.SetContentHeight();
                if (scrollView.dataList.Count <= 0)
                {
                    modal.container.OnChangeTabs();
                }

                _loading.Close();
                yield break;
            }
        }

        // Reached when no rows are loaded or the server received nothing; both cases show the same
        // failure alert.
        yield return gameManager.modal.CreateAlert().Init(gameManager.text).OpenWithRawText(parentTop, gameManager.text.GetText("GET_FAILED"));
        _loading.Close();
    }
}
