/*
 * Shows one boost item from the shop and runs its purchase. Init stores the scene context and
 * fills the thumbnail, quantity and price labels, so it must run before the button is clicked. The
 * click starts a coroutine that picks one of two paths from the player's stone count. With enough
 * stones it confirms, posts a buy request, applies the result and refreshes the boosts. Otherwise
 * it offers to open the stone shop modal.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PuzzleBuyBoostElement : MonoBehaviour
{
	[SerializeField] private Image thumbnail;
	[SerializeField] private Text  quantityText;
	[SerializeField] private Text  priceText;

	[Header("Prefab")]
	[SerializeField] GameObject stoneShopModalPrefab;
	
	private Transform           parent;
	private GameManager         gameManager;
	private PuzzleBoost         boost;
	private ShopGoodsListResponseJSON.Item item;

	public void Init(Transform parent, GameManager gameManager, PuzzleBoost boost, Sprite sprite, ShopGoodsListResponseJSON.Item item)
	{
		this.parent      = parent;
		this.gameManager = gameManager;
		this.boost       = boost;
		this.item        = item;
		thumbnail.sprite = sprite;
		thumbnail.SetNativeSize();
		// Both labels get an "x" prefix, so a give_count of 3 shows "x3".
		quantityText.text = "x" + item.give_count;
		priceText.text    = "x" + item.price;
	}

	public void OnClickPurchaseButton()
	{
		StartCoroutine(OnClickPurchaseButtonInternal());
	}

	IEnumerator OnClickPurchaseButtonInternal()
	{
		var confirm = gameManager.modal.CreateConfirm();
		
		// The price is checked against the local stone count before any request is made. Equal
		// values allow the purchase, so 50 stones buy a 50-stone item.
		if (gameManager.data.stone >= item.price) {
			yield return confirm.OpenWithRawText(parent, gameManager.text.GetText(GameTextKey.GetNameKey(item.goods_type_id, item.goods_id)) + "を購入しますか？");
	
			// On cancel the coroutine ends before the loading modal opens, so no request is sent.
			if (!confirm.isOK) { yield break; }

			var loading = gameManager.modal.CreateLoading();
			loading.Open(parent, false);

			var json = new ShopGoodsBuyRequestJSON();
			json.AddItem(item.id, 1);
			// The coroutine waits on Send, then applies the result without checking it.
			var request = gameManager.api.Post(json);
			yield return request.Send();

			// The result is applied before boost.Refresh and before the loading modal closes.
			gameManager.data.Apply(request.result);

			yield return boost.Refresh();

			loading.Close();

			var alert = gameManager.modal.CreateAlert();
			yield return alert.OpenWithRawText(parent, gameManager.text.GetText(GameTextKey.GetNameKey(item.goods_type_id, item.goods_id)) + "x" + item.give_count + "\n個を購入しました♪");
		} else {
			yield return confirm.OpenWithRawText(parent, "まほう石が足りません。\nショップを開きますか？");
			
			if (confirm.isOK) {
				// A new stone shop instance is created on each confirm, and this coroutine waits
				// until its Open finishes.
				yield return Instantiate(stoneShopModalPrefab).GetComponent<StoneShopModal>().Open(parent, gameManager);
			}
		}

	}
}
