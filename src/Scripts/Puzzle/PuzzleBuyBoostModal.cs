/*
 * Opens a modal for one boost. While a loading modal shows, it fetches the puzzle-boost shop list
 * and finds the goods whose goods_id equals boostId. It then fills the title and description,
 * loads that goods' icon and initialises the single PuzzleBuyBoostElement. After that it attaches
 * to the parent, closes the loading modal and shows itself. The Open coroutine only finishes once
 * the modal stops opening.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PuzzleBuyBoostModal : IModal
{
	[SerializeField] private Text                titleText;
	[SerializeField] private Text                descriptionText;
	[SerializeField] private PuzzleBuyBoostElement element;

	public IEnumerator Open(Transform parent, GameManager gameManager, PuzzleBoost boost, int boostId)
	{
		LoadingModal loading = gameManager.modal.CreateLoading();
		loading.Open(parent, false);

		// ショップ
		var shopGoodsListRequest = gameManager.api.Post(new ShopGoodsListRequestJSON(ShopGoodsListRequestJSON.Type.PuzzleBoost));
		yield return shopGoodsListRequest.Send();
		// Only the first goods with a matching goods_id is used, because of the break. If none
		// matches, the element is never initialised and the texts keep their prefab values.
		for (int i = 0; i < shopGoodsListRequest.result.response.shop_goods.Length; i++) {
			var shopGoodsItem = shopGoodsListRequest.result.response.shop_goods[i];
	
			if (boostId != shopGoodsItem.goods_id) { continue; }

			gameManager.text.SetText(titleText,       GameTextKey.GetNameKey(shopGoodsItem.goods_type_id, shopGoodsItem.goods_id), 36, false);
			gameManager.text.SetText(descriptionText, "PUZZLE_ITEM_" + shopGoodsItem.goods_id, 24, true);

			var loader = gameManager.assetBundle.Icon(GameUtil.GetIconName(shopGoodsItem.goods_type_id, shopGoodsItem.goods_id));
			// The icon has to finish loading before element.Init, because Init sets the thumbnail
			// at once.
			yield return loader.Load();
			var sprite = loader.asset;
			element.Init(parent, gameManager, boost, sprite, shopGoodsItem);
			break;
		}

		// The modal is attached to the parent only after the shop list and icon have loaded.
		transform.SetParent(parent, false);

		loading.Close();

		yield return Show();
		// The caller's yield on Open lasts until isOpening turns false, for example after the
		// close button runs Hide.
		yield return new WaitWhile(() => isOpening);
	}

	public void OnClickCloseButton()
	{
		StartCoroutine(Hide(true));
	}
}
