/*
 * Holds one owned decoration's id, dates, season, rarity, quantity and categories, and loads its
 * thumbnail once from the asset bundle manager. The filter reads season, rarity and categories,
 * and list cells wait on the thumbnail property.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InventoryElementData {
	public InventoryElementData(
		int id,
		string getDate,
		string releaseDate,
		int season,
		int rarity,
		int quantity
	) {
		this.id = id;
		this.getDate = getDate;
		this.releaseDate = releaseDate;
		this.season = season;
		this.rarity = rarity;
		this.thumbnail = null;
		this.quantity = quantity;

		this.categoryIdList = new List<int>();
		this.isLoadingThumbnail = false;
	}

	public int id { get; private set; }
	public string getDate { get; private set; }
	public string releaseDate { get; private set; }
	public int season { get; private set; }
	public int rarity { get; private set; }
	public Sprite thumbnail { get; private set; }
	public int quantity { get; set; }

	private List<int> categoryIdList;
	private bool isLoadingThumbnail;

	public void AddCategory(int categoryId) {
		this.categoryIdList.Add(categoryId);
	}

	public bool IsInCategory(int categoryId) {
		// Category 0 matches every item. Any other id is found by a linear search of the added
		// ids, where duplicates do no harm.
		if (categoryId == 0) {
			return true;
		}
		for (int i = 0; i < this.categoryIdList.Count; i++) {
			if (categoryIdList[i] == categoryId) {
				return true;
			}
		}
		return false;
	}

	public IEnumerator LoadThumbnail(GameAssetBundleManager assetBundleManager) {
		if (this.thumbnail != null)
		{
			yield break;
		}
		// A second caller during a load returns at once without waiting, so a caller that needs
		// the sprite must keep checking thumbnail.
		if (this.isLoadingThumbnail) {
			yield break;
		}
		this.isLoadingThumbnail = true;
		GameAssetBundleLoader<Texture2D> loader = assetBundleManager.DecorationThumbnail(id);
		yield return loader.Load();
		// The sprite's pivot is Vector2.zero, the bottom-left corner. Once the sprite is set, the
		// first check ends any later call.
		this.thumbnail = Sprite.Create(loader.asset, new Rect(0, 0, loader.asset.width, loader.asset.height), Vector2.zero);
	}
}
