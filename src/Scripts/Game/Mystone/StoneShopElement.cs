/*
 * Represents one purchasable stone pack in the shop list. Init puts the store product id and price
 * into the purchase button, and SetAmount fills in the stone counts and starts loading the icon.
 * Purchase callbacks from the button and clicks are passed unchanged to the owning StoneShopModal.
 * Init resets id and exists, so the cell counts as having no pack data until SetAmount is called
 * after it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using CommonStartUp;

public class StoneShopElement : MonoBehaviour {
    [SerializeField]
    private Image thumbnail; // サムネイル
    [SerializeField]
    private Image saleIcon; // セールアイコン
    [SerializeField]
    private Text amountLabel; // 石数ラベル
    [SerializeField]
    private Text baseAmountLabel; // 元の石数
    [SerializeField]
    private Text bonusAmountLabel; // ボーナスの石数
    [SerializeField]
    private Text priceLabel; // 価格ラベル
    [SerializeField]
    private IAPButton purchaseButton; // 購入ボタン

    // 親
    private StoneShopModal parent;
    // ゲームマネージャ
    private GameManager gameManager;

    public int id { get; private set; }
    public bool exists { get; private set; }

    // 初期化
    public void Init(StoneShopModal parent, GameManager gameManager, string productId, string priceText) {
        this.parent = parent;
        this.gameManager = gameManager;

        // Zero id and false exists mark the cell as empty, yet the purchase button is already
        // active with the product id.
        this.id = 0;
        this.exists = false;
        this.priceLabel.text = "￥" + priceText;
        this.purchaseButton.productId = productId;
        this.purchaseButton.gameObject.SetActive(true);
    }

    // 数量をセットする
    public void SetAmount(int typeId, int id, int baseAmount, int bonusAmount) {
        this.id = id;
        this.exists = true;
        // The thumbnail arrives later, once the asset bundle load yields, while the labels below
        // are set at once.
        StartCoroutine(this.SetAmountInternal(typeId, id));
        this.saleIcon.gameObject.SetActive(false);
        // The main label shows the total with thousands separators; with base 1000 and bonus 200
        // it reads "1,200", and the bonus line reads "+200 BONUS" with the number coloured.
        this.amountLabel.text = (baseAmount + bonusAmount).ToString("#,0");
        if (bonusAmount > 0) {
            this.baseAmountLabel.text = baseAmount.ToString("#,0");
            this.bonusAmountLabel.text = "+" + bonusAmount.ToString("#,0").ChangeColor("#ff0156") + " BONUS";
        } else {
            // With no bonus the total already equals the base, so only the main label is left
            // visible.
            this.baseAmountLabel.gameObject.SetActive(false);
            this.bonusAmountLabel.gameObject.SetActive(false);
        }
    }

    private System.Collections.IEnumerator SetAmountInternal(int typeId, int id) {
        var _loader = gameManager.assetBundle.Icon(GameUtil.GetIconName(typeId, id));
        yield return _loader.Load();
        this.thumbnail.sprite = _loader.asset;
    }

    public void OnPurchaseComplete(Product product) {
        this.parent.OnPurchaseComplete(product);
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason) {
        this.parent.OnPurchaseFailed(product, reason);
    }

    public void OnClick() {
        this.parent.OnClickPurchaseButton();
    }
}
