/*
 * Holds one shop entry's server values, its changeable quantity and lock state, its category ids,
 * and a thumbnail sprite that is loaded on demand.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopElementData
{
	public int shopId { get; private set; }
	public int id { get; private set; }			// DecorationMaster.id
	public int price { get; private set; }
	public Sprite thumbnail { get; private set; }
	public int quantity { get; set; }
	public bool isLock { get; set; }

	private List<int> categoryIdList;
	/// <summary>
	/// Stays true after a load finishes; together with the thumbnail check it limits LoadThumbnail
	/// to a single request.
	/// </summary>
	private bool isLoadingThumbnail;

	public ShopElementData(int shopId, int id, int price, bool isLock)
	{
		// メンバ初期化
		categoryIdList = new List<int>();
		isLoadingThumbnail = false;

		// パラメータから
		this.shopId = shopId;
		this.id = id;
		this.price = price;
		this.isLock = isLock;
		quantity = 0;
	}

	public void AddCategory(int categoryId)
	{
		categoryIdList.Add(categoryId);
	}

	public bool IsInCategory(int categoryId)
	{
		// Category 0 is the all filter and matches every item, even one with no categories.
		if(categoryId == 0) return true;

		for(int i = 0 ; i < categoryIdList.Count ; i += 1)
		{
			if(categoryIdList[i] == categoryId) {
				return true;
			}
		}
		return false;
	}

	public IEnumerator LoadThumbnail(GameAssetBundleManager assetBundleManager)
	{
		// Render calls this for each visible item on every scroll, so these early exits keep
		// loading to one request per item.
		if (thumbnail != null) yield break;
		if (isLoadingThumbnail) yield break;

		isLoadingThumbnail = true;
		var loader = assetBundleManager.DecorationThumbnail(id);
		yield return loader.Load();
		// The sprite covers the whole texture, with its pivot at the bottom-left corner.
		thumbnail = Sprite.Create(loader.asset, new Rect(0, 0, loader.asset.width, loader.asset.height), Vector2.zero);
	}
}
