/*
 * One buyable pack row in the boost modal. Init fills the count, price, button label and icon, and
 * puts the row in the list; OnBuy starts PurchaseProcess. With enough stones it confirms and buys
 * one unit of the pack. Otherwise it offers to open the stone shop. A successful buy applies the
 * server result to game data and adds the pack's give_count to the shared BoosterItemNode.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BuyBoostItemNode : MonoBehaviour {

    [SerializeField]
    private GameObject stoneShopModalPrefab;

    [SerializeField]
    private Image thumbnailImage;

    [SerializeField]
    private Text countText;

    [SerializeField]
    private Text priceText;

    public int itemCount;

    [Header("LocalizingTextList")]
    [SerializeField]
    private Text buyBtn;


    private ShopGoodsListResponseJSON.Item item;
    private GameManager gameManager;
    private Transform parentTop;
    private BoosterItemNode itemNode;
    
    public IEnumerator Init(ShopGoodsListResponseJSON.Item item, GameManager gameManager, Transform contentTf, Transform parentTop,Sprite sprite,BoosterItemNode itemNode) {
        this.item = item;
        this.gameManager = gameManager;
        this.parentTop = parentTop;
        this.itemNode = itemNode;

        countText.text = "x"+item.give_count;
        priceText.text = "x"+item.price;

        gameManager.text.SetRawText(buyBtn,"購入する", 24);


        transform.SetParent(contentTf, false);

        thumbnailImage.sprite = sprite;

        yield return null;
    }

    private IEnumerator PurchaseProcess() {
        LoadingModal loading = gameManager.modal.CreateLoading();
        loading.Open(parentTop, false);

        ConfirmModalContainer confirm = gameManager.modal.CreateConfirm();

        // Checked against the locally held stone count before asking. For example, 100 stones
        // against a price of 120 leads to the shop prompt.
        if (gameManager.data.stone >= item.price) {

            Debug.Log(item.id);

            yield return confirm.OpenWithRawText(parentTop, item.title + "を購入しますか？\n価格 : " + item.price);
            if (confirm.isOK) {
                ShopGoodsBuyRequestJSON json = new ShopGoodsBuyRequestJSON();
                // One unit of the pack is bought, so below the node's count grows by exactly the
                // pack's give_count.
                json.AddItem(item.id, 1);
                GameAPIRequest<ShopGoodsBuyResponseJSON> _goodsBuyRequest = gameManager.api.Post(json);
                yield return _goodsBuyRequest.Send();

                gameManager.data.Apply(_goodsBuyRequest.result);
                AlertModal alert = gameManager.modal.CreateAlert();
                yield return alert.OpenWithRawText(parentTop, item.title + "x" + item.give_count+"\n"+"個を購入しました♪");

                itemNode.itemCount += item.give_count;
            }
        }
        else {
            yield return confirm.OpenWithRawText(parentTop, "まほう石が足りません。\nショップを開きますか？");
            if (confirm.isOK) {
                yield return Instantiate(stoneShopModalPrefab).GetComponent<StoneShopModal>().Open(parentTop, gameManager);
            }
        }
        // Both branches end here, so the loading modal closes whether or not anything was bought.
        loading.Close();
    }

    public void OnBuy() {
        StartCoroutine(PurchaseProcess());

    }
}
