/*
 * Handles one mailbox tab through an abstract controller base, which holds the scroll view and
 * shared helpers, plus a like-box controller and node that list players who sent a like. The
 * controller registers itself with the scroll view and loads pages of likes from the server into
 * it. It loads another page each time the scroll view raises its expand event. Each node shows one
 * entry and forwards its button press back to the controller, which confirms and then switches to
 * that player's visit scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public abstract class IMailBoxController : MonoBehaviour, IModalScrollController
{

    [SerializeField]
    protected ModalScrollView scrollView;

    /// <summary>
    /// The default Init only waits one frame; subclasses override it to set up the scroll view and
    /// load data.
    /// </summary>
    public virtual IEnumerator Init(IModal modal, MailBoxModalContainer.Tabs tab,
    GameManager gameManager, Transform parentTop, bool isAreaMap)
    {

        yield return null;
    }

    /// <summary>
    /// Empty by default; a subclass overrides it to remove an entry.
    /// </summary>
    public virtual void DeleteMessageFromList(string id)
    {

    }

    public void RenderScrollContent()
    {
        this.scrollView.AdjustContentHeight();
    }

    public int GetListLength()
    {
        // Counts the entries added to the scroll view's data list.
        return this.scrollView.dataList.Count;
    }
}
/*
 * ライクボックスのコントローラー
 */
public class LikeBoxController : IMailBoxController
{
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

    /// <summary>
    /// The event returned by scrollView.Init; CallApi is added to it so that expanding the list
    /// fetches the next page.
    /// </summary>
    private ModalScrollViewEvent onExpandContent;

    public override IEnumerator Init(IModal modal, MailBoxModalContainer.Tabs tab,GameManager gameManager, Transform parentTop, bool isAreaMap)
    {
        this.modal = modal as MailBoxModal;
        this.tab = tab;
        this.gameManager = gameManager;
        this.parentTop = parentTop;

        this.onExpandContent = scrollView.Init(nodePrefab, gameManager,
        contentTransform, this.tab.scrollRect, modal,
        this.parentTop, null, this
        );

        this.onExpandContent.AddListener(CallApi);

        yield return this.CallApiInternal();
    }

    private void CallApi()
    {
        this.StartCoroutine(this.CallApiInternal());
    }

    /// <summary>
    /// The paging state lives on the tab: offset counts entries already loaded, and isNextLoad goes
    /// false after a short page. For example, with limit 20, pages of 20 and then 7 leave offset at
    /// 27 and stop further requests.
    /// </summary>
    private IEnumerator CallApiInternal()
    {
        // コンテンツの読み込みが終了しているかを判定するプロパティ
        if (this.tab.isNextLoad)
        {
            GameAPIRequest<ListLikeResponseJSON> _request = this.gameManager.api.Post(
                new ListLikeRequestJSON(this.tab.offset, this.tab.limit, 1));
            yield return _request.Send();

            ListLikeResponseJSON json = _request.result;

            // 次のロードのためのオフセットの読み込み
            this.tab.offset += json.response.list.Length;

            // 次のロードのための判定
            if (json.response.list.Length < this.tab.limit)
            {
                this.tab.isNextLoad = false;
            }

            // リストのレンダリング
            foreach (ListLikeResponseJSON.List message in json.response.list)
            {
                this.scrollView.Add(message);
            }
            // The height is set once after the whole page is added, not once per item.
            this.scrollView.SetContentHeight();
        }
    }

    /// <summary>
    /// 訪問ボタンの動作
    /// </summary>
    public void OnVisitBtn(ListLikeResponseJSON.List data)
    {
        StartCoroutine(VisitBtnProcess(data));
    }

    private IEnumerator VisitBtnProcess(ListLikeResponseJSON.List data)
    {
        //訪問の確認モーダル
        ConfirmModalContainer confirm = this.gameManager.modal.CreateConfirm();
        // The yield waits for the confirm modal to close before isOK is read.
        yield return confirm.OpenWithRawText(this.parentTop, data.name + "さんの\n庭を訪問しますか？");

        //はいを選択なら訪問シーンに移動
        if (confirm.isOK)
        {
            // Here user_id is passed directly as an int, with no parsing.
            this.gameManager.scene.ChangeScene(GameSceneName.Visit, new VisitScene.Parameter(data.user_id));
        }
    }
}
/*
 * ライクボックスのノード
 */
public class LikeBoxNode : INode
{
    [SerializeField]
    private Text nameText;

    [SerializeField]
    private Text descriptionText;

    [Header("ButtonContent")]
    [SerializeField]
    private GameObject visitBtnObj;

    [SerializeField]
    private Button visitBtn;

    private GameManager gameManager;
    private LikeBoxController controller;
    private ListLikeResponseJSON.List messageData;
    private Transform canvasTF;

    /// <summary>
    /// Only the controller, cast to LikeBoxController, is kept; the modal argument is not stored.
    /// </summary>
    public override void InitWithController(GameManager gameManager, IModal modal, IModalScrollController controller, Transform canvasTF)
    {
        this.gameManager = gameManager;
        this.controller = controller as LikeBoxController;
        this.canvasTF = canvasTF;
    }

    // 実際にコンテンツを表示するときの処理
    public override void Show(IModalScrollViewData _data)
    {
        // Expects a ListLikeResponseJSON.List; a null or empty name is shown as a fixed
        // placeholder name.
        this.messageData = _data as ListLikeResponseJSON.List;

        // 名前の表示
        nameText.text = string.IsNullOrEmpty(messageData.name) ? "名無しさん" : messageData.name;

        // いいねされたよ♪の表示
        descriptionText.text = "いいねされたよ♪";

        // 言語化対応テキストの読み込み
        gameManager.text.SetRawText(nameText, nameText.text, 24, true);
        gameManager.text.SetRawText(descriptionText, descriptionText.text, 24, true);

        this.gameObject.SetActive(true);
    }

    public override string GetThumbnailUrl()
    {
        // An empty URL is turned into null, so callers get no address instead of an empty one.
        return string.IsNullOrEmpty(messageData.thumbnail_url) ? null : messageData.thumbnail_url;
    }

    public void OnClickBtn()
    {
        // The row only forwards its data; the confirmation and scene change happen in the
        // controller.
        this.controller.OnVisitBtn(this.messageData);
    }
}
