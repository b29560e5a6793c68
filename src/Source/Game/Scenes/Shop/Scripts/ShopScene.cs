/*
 * Runs the shop scene. Enter initializes the garden and the shop panels, then fetches the user,
 * their garden and the decoration goods list in that order, builds the shared goods map, and only
 * after that fills the shelf and hooks the garden events. The map instance is handed to the shelf
 * and cart before it is filled, so both see the entries added later. Garden add and remove events
 * keep each item's quantity and the footer total in step, and Exit unhooks them and disposes the
 * garden, header and footer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// ショップシーン
public class ShopScene : IGameScene
{
	// Inspector
	[SerializeField] GardenView			garden = null;
	[SerializeField] ShopHeader			header = null;
	[SerializeField] ShopFooter			footer = null;
	[SerializeField] ShelfView			shelf = null;
	[SerializeField] CartView			cart = null;
	[SerializeField] GameObject			tutorialManager = null;
	[Header("Modal")]
	[SerializeField] Canvas				canvas = null;

	// ローカル
	private Dictionary<int, ShopElementData> dataMap;

	public override IEnumerator Enter(IGameSceneParameter parameter)
	{
		// メンバ初期化
		dataMap = new Dictionary<int, ShopElementData>();

		// BGM
		gameManager.audio.PlayMainBGM();

		// 初期化
		garden.Init(gameManager, true);
		shelf.Init(gameManager, garden, dataMap);
		cart.Init(gameManager, garden, canvas, dataMap);
		// The footer is initialized before the header, which keeps a reference to it for the
		// back-button check.
		footer.Init(gameManager, cart, canvas);
		header.Init(gameManager, cart, canvas, footer);

		// ユーザ情報取得
		var userRequest = gameManager.api.Post(new UserGetRequestJSON());
		yield return userRequest.Send();
		// ユーザデータを登録
		gameManager.data.Apply(userRequest.result);

		// ガーデン情報取得
		var gardenRequest = gameManager.api.Post(new GardenGetRequestJSON(gameManager.saveData.userId));
		yield return gardenRequest.Send();
		yield return garden.Import(gardenRequest.result, false);

		// ショップ情報取得
		var listRequest = gameManager.api.Post(new ShopGoodsListRequestJSON(ShopGoodsListRequestJSON.Type.Decoration));		// ここは家具を指定
		yield return listRequest.Send();
		foreach (var item in listRequest.result.response.shop_goods)
		{
			// An item is locked when its unlocking quest lies beyond the user's furthest stage,
			// for example quest 12 against stage 10.
			var isLock = item.unlock_quest_id > userRequest.result.response.head_of_stage.id;
			var data = new ShopElementData(item.id, item.goods_id, item.price, isLock);
			foreach (var categoryId in item.category_ids)
			{
				data.AddCategory(categoryId);
			}

			// Keyed by goods id, the decoration id the garden reports; a repeated goods id makes
			// Dictionary.Add throw.
			dataMap.Add(item.goods_id, data);
		}

		// 初期化
		shelf.Import();

		// 配置パートのコールバックを登録する
		garden.onAdd.AddListener(OnAddDecoration);
		garden.onRemove.AddListener(OnRemoveDecoration);
		garden.onSelect.AddListener(OnSelectDecoration);
		garden.onDeselect.AddListener(OnDeselectDecoration);

		cart.Hide();
	}

	public override void Loop()
	{
		garden.Loop();
	}

	public override IEnumerator Exit()
	{
		// コールバック解除
		garden.onAdd.RemoveListener(OnAddDecoration);
		garden.onRemove.RemoveListener(OnRemoveDecoration);
		garden.onSelect.RemoveListener(OnSelectDecoration);
		garden.onDeselect.RemoveListener(OnDeselectDecoration);

		// 破棄
		garden.Dispose();
		header.Dispose();
		footer.Dispose();

		yield return null;
	}

	// コールバック
	private void OnAddDecoration(IGardenDecoration decoration)
	{
		// 初期配置されてる家具なら関係ない
		if (decoration.hasOwner)
		{
			return;
		}

		// 家具が見つかってるか
		ShopElementData data;
		// Decorations that are not goods in this shop are ignored.
		if (!dataMap.TryGetValue(decoration.id, out data))
		{
			return;
		}

		// An item priced 300 placed twice reaches quantity 2 and adds 600 to the total; Render
		// refreshes the shelf's quantity labels.
		data.quantity += 1;
		footer.totalPrice += data.price;
		shelf.Render();
	}

	private void OnRemoveDecoration(IGardenDecoration decoration)
	{
		// 初期配置されてる家具なら関係ない
		if (decoration.hasOwner)
		{
			return;
		}

		ShopElementData data;
		if (!dataMap.TryGetValue(decoration.id, out data))
		{
			return;
		}

		// Mirrors OnAddDecoration exactly, so removing a placement returns the total to its
		// earlier value.
		data.quantity -= 1;
		footer.totalPrice -= data.price;
		shelf.Render();
	}

	private void OnSelectDecoration(IGardenDecoration decoration)
	{
		// The shelf folds away while a decoration is selected and unfolds on deselect unless the
		// user closed it.
		shelf.Collapse();
	}

	private void OnDeselectDecoration(IGardenDecoration decoration)
	{
		shelf.Expand();
	}
}
