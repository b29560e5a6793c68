/*
 * Names each asset the game fetches from bundles and returns an unstarted GameAssetBundleLoader
 * for it; nothing is fetched until the caller runs that loader's Load. Each factory records its
 * bundle name in assetBundleNameSet so that Unload can release them all together. Init must run
 * before any factory, because it creates that set, points AssetBundleManager at the media server
 * and initializes it. Loaders keep a reference to this manager so they can open its error modal.
 */
using System.Collections;
using System.Collections.Generic;
using AssetBundles;
using UnityEngine;

public class GameAssetBundleManager : MonoBehaviour {

	[SerializeField]
	private ErrorModal errorModal;

	/// <summary>
	/// Holds the bundle names requested since Init; as a set, it keeps a bundle requested many
	/// times only once.
	/// </summary>
	private HashSet<string> assetBundleNameSet;

	/// <summary>
	/// Exposed for GameAssetBundleLoader, which opens this modal when an asset is missing, times
	/// out or loads empty.
	/// </summary>
	public ErrorModal error {
		get {
			return errorModal;
		}
	}

	public IEnumerator Init() {
		assetBundleNameSet = new HashSet<string>();
		// Sets the source URL before Initialize so that Initialize uses the configured server.
		ChangeHost(Config.Host);

		var operation = AssetBundleManager.Initialize();
		// Initialize can return null, and then there is nothing to wait for.
		if (operation != null) {
			yield return operation;
		}
	}

	public void ChangeHost(HostingServer host) {
		// The host argument is not read. The URL comes from Config.MediaURLWithHost, so
		// Config.Host must be set first to switch servers.
		AssetBundleManager.SetSourceAssetBundleURL(Config.MediaURLWithHost + "/AssetBundles/");
	}

	#region Localization

	public GameAssetBundleLoader<LocalizationTextList> LocalizedTextList(SystemLanguage language) {
		// Japanese maps to the jp bundle; every other language falls back to en.
		switch (language) {
			case SystemLanguage.Japanese: {
				assetBundleNameSet.Add("localization/jp");
				return new GameAssetBundleLoader<LocalizationTextList>(this, "localization/jp", "jp");
			}
			default: {
				assetBundleNameSet.Add("localization/en");
				return new GameAssetBundleLoader<LocalizationTextList>(this, "localization/en", "en");
			}
		}
	}

	#endregion Localization

	#region TipText

	public GameAssetBundleLoader<Texture2D> TipMasterData(int id) {
		assetBundleNameSet.Add("main/tip");
		// Example: id 4 loads asset Figure_4 from main/tip.
		return new GameAssetBundleLoader<Texture2D>(this, "main/tip", "Figure_" + id);
	}
	#endregion TipText

	#region AreaMap

	public GameAssetBundleLoader<Texture2D> AreaMapBackGround(int areaId) {
		// The background, effect and character of one area share bundle areamap/{areaId}. For area
		// 3 the assets are area_3, effect_3 and character_3.
		assetBundleNameSet.Add("areamap/" + areaId);
		return new GameAssetBundleLoader<Texture2D>(this, "areamap/" + areaId, "area_" + areaId);
	}

	public GameAssetBundleLoader<GameObject> AreaMapEffect(int areaId) {
		assetBundleNameSet.Add("areamap/" + areaId);
		return new GameAssetBundleLoader<GameObject>(this, "areamap/" + areaId, "effect_" + areaId);
	}

	public GameAssetBundleLoader<Texture2D> AreaMapCharacter(int areaId) {
		assetBundleNameSet.Add("areamap/" + areaId);
		return new GameAssetBundleLoader<Texture2D>(this, "areamap/" + areaId, "character_" + areaId);
	}

	#endregion AreaMap

	#region ChallengeMap

	public GameAssetBundleLoader<Texture2D> ChallengeMapBackGround(int areaId) {
		// Same naming as the area map but under challengemap, so area 3 uses asset area_3 from a
		// different bundle.
		assetBundleNameSet.Add("challengemap/" + areaId);
		return new GameAssetBundleLoader<Texture2D>(this, "challengemap/" + areaId, "area_" + areaId);
	}

	public GameAssetBundleLoader<GameObject> ChallengeMapEffect(int areaId) {
		assetBundleNameSet.Add("challengemap/" + areaId);
		return new GameAssetBundleLoader<GameObject>(this, "challengemap/" + areaId, "effect_" + areaId);
	}

	public GameAssetBundleLoader<Texture2D> ChallengeMapCharacter(int areaId) {
		assetBundleNameSet.Add("challengemap/" + areaId);
		return new GameAssetBundleLoader<Texture2D>(this, "challengemap/" + areaId, "character_" + areaId);
	}

	#endregion ChallengeMap

	#region Skin

	public GameAssetBundleLoader<GameObject> CharacterSkinPrefab(int id) {
		assetBundleNameSet.Add("skin/" + id);
		// Example: skin 12 loads prefab 12_Control from bundle skin/12.
		return new GameAssetBundleLoader<GameObject>(this, "skin/" + id, id + "_Control");
	}

	#endregion Skin

	#region Pedia

	public GameAssetBundleLoader<Texture2D> SeriesIcon(int id) {
		assetBundleNameSet.Add("series/" + id);
		// Every series bundle uses the same asset name, so the id alone picks the icon.
		return new GameAssetBundleLoader<Texture2D>(this, "series/" + id, "Unlocked");
	}

	public GameAssetBundleLoader<Texture2D> CharacterIcon(int id) {
		assetBundleNameSet.Add("character/" + id);
		return new GameAssetBundleLoader<Texture2D>(this, "character/" + id, "Unlocked");
	}

	public GameAssetBundleLoader<Texture2D> CharacterThumbnail(int id) {
		assetBundleNameSet.Add("character/" + id);
		return new GameAssetBundleLoader<Texture2D>(this, "character/" + id, "Thumbnail");
	}

	/// <summary>
	/// The locked icon is one shared asset and does not depend on a character id.
	/// </summary>
	public GameAssetBundleLoader<Texture2D> CharacterLockedIcon() {
		assetBundleNameSet.Add("sanriofriend/common");
		return new GameAssetBundleLoader<Texture2D>(this, "sanriofriend/common", "Locked");
	}

	#endregion Pedia

	#region Decoration

	/// <summary>
	/// Shares bundle decoration/{id} with DecorationThumbnail, which loads {id}_thumb from it.
	/// </summary>
	public GameAssetBundleLoader<GameObject> DecorationPrefab(int id) {
		assetBundleNameSet.Add("decoration/" + id);
		return new GameAssetBundleLoader<GameObject>(this, "decoration/" + id, id + "_Control");
	}
	#endregion Decoration

	#region Novel

	public GameAssetBundleLoader<Texture2D> PopupItemData(string name) {
		assetBundleNameSet.Add("novel/popup");
		return new GameAssetBundleLoader<Texture2D>(this, "novel/popup", name);
	}

	/// <summary>
	/// Example: name hero with face smile loads hero_smile from novel/character/hero.
	/// </summary>
	public GameAssetBundleLoader<Texture2D> CharacterData(string name, string face) {
		assetBundleNameSet.Add("novel/character/" + name);
		return new GameAssetBundleLoader<Texture2D>(this, "novel/character/" + name, name + "_" + face);
	}

	public GameAssetBundleLoader<NovelData> NovelData(int id) {
		assetBundleNameSet.Add("novel/data");
		return new GameAssetBundleLoader<NovelData>(this, "novel/data", "NovelData_" + id);
	}

	/// <summary>
	/// Both languages share bundle novel/localization and only the asset prefix changes; id 2 gives
	/// jpText_2 or enText_2.
	/// </summary>
	public GameAssetBundleLoader<LocalizationTextList> NovelLocalizetionData(SystemLanguage language, int id) {
		switch (language) {
			case SystemLanguage.Japanese: {
					assetBundleNameSet.Add("novel/localization");
					return new GameAssetBundleLoader<LocalizationTextList>(this, "novel/localization", "jpText_" + id);
				}
			default: {
					assetBundleNameSet.Add("novel/localization");
					return new GameAssetBundleLoader<LocalizationTextList>(this, "novel/localization", "enText_" + id);
				}
		}
	}

	public GameAssetBundleLoader<NovelStageList> NovelStageListData() {
		assetBundleNameSet.Add("novel/stageid");
		return new GameAssetBundleLoader<NovelStageList>(this, "novel/stageid", "NovelStageList");
	}

	#endregion Novel

	#region Gacha

	public GameAssetBundleLoader<Texture2D> GachaThumbnail(int id) {
		assetBundleNameSet.Add("gacha/" + id);
		return new GameAssetBundleLoader<Texture2D>(this, "gacha/" + id, "gacha_" + id);
	}

	public GameAssetBundleLoader<Texture2D> GachaBigThumbnail(int id) {
		assetBundleNameSet.Add("gacha/" + id);
		return new GameAssetBundleLoader<Texture2D>(this, "gacha/" + id, "gacha_big_" + id);
	}

	public GameAssetBundleLoader<GachaPickupImageList> GachaPickupImageList() {
		assetBundleNameSet.Add("gacha/pickup");
		return new GameAssetBundleLoader<GachaPickupImageList>(this, "gacha/pickup", "GachaPickupImageList");
	}

	/// <summary>
	/// Pickup images and their list live in one bundle; name is passed through unchanged as the
	/// asset name.
	/// </summary>
	public GameAssetBundleLoader<Texture2D> GachaPickupImage(string name) {
		assetBundleNameSet.Add("gacha/pickup");
		return new GameAssetBundleLoader<Texture2D>(this, "gacha/pickup", name);
	}

	#endregion Gacha

	#region Reward

	public GameAssetBundleLoader<Texture2D> DecorationThumbnail(int id) {
		assetBundleNameSet.Add("decoration/" + id);
		return new GameAssetBundleLoader<Texture2D>(this, "decoration/" + id, id + "_thumb");
	}

	#endregion Reward

	#region MapReward

	/// <summary>
	/// Example: id 5 uses bundle areamap/reward/5 and asset reward_5.
	/// </summary>
	public GameAssetBundleLoader<Texture2D> MapRewardThumnail(int id) {
		assetBundleNameSet.Add("areamap/reward/" + id);
		return new GameAssetBundleLoader<Texture2D>(this, "areamap/reward/" + id, "reward_" + id);
	}

	#endregion MapReward

	#region Icon

	/// <summary>
	/// All icons come from one bundle and load as Sprite rather than Texture2D.
	/// </summary>
	public GameAssetBundleLoader<Sprite> Icon(string iconName) {
		assetBundleNameSet.Add("icon/icon");
		return new GameAssetBundleLoader<Sprite> (this, "icon/icon", iconName);
	}

	#endregion Icon

	#region FAQ

	public GameAssetBundleLoader<FAQTextList> FAQTextListData() {
		assetBundleNameSet.Add("faq/text");
		return new GameAssetBundleLoader<FAQTextList>(this, "faq/text", "FAQTextList");
	}

	public GameAssetBundleLoader<Texture2D> FAQDetailIcon(int parentId, int id) {
		assetBundleNameSet.Add("faq/image");
		// The ids are zero-based here but one-based in asset names: parentId 0 with id 2 gives
		// FAQ_ICON_1_3.
		return new GameAssetBundleLoader<Texture2D>(this, "faq/image", string.Format("FAQ_ICON_{0}_{1}", parentId + 1, id + 1));
	}

	public GameAssetBundleLoader<Texture2D> FAQDetailImage(int parentId, int id) {
		assetBundleNameSet.Add("faq/image");
		return new GameAssetBundleLoader<Texture2D>(this, "faq/image", string.Format("FAQ_IMAGE_{0}_{1}", parentId + 1, id + 1));
	}

	#endregion FAQ

	#region Notes

	public GameAssetBundleLoader<FAQTextList> NotesTextListData() {
		assetBundleNameSet.Add("notes/text");
		return new GameAssetBundleLoader<FAQTextList>(this, "notes/text", "NotesTextList");
	}
	#endregion Notes

	/// <summary>
	/// Unloads every recorded bundle but leaves the set filled, so a later call unloads the same
	/// names again unless Init has rebuilt it.
	/// </summary>
	public void Unload() {
		foreach (var assetBundleName in assetBundleNameSet) {
			AssetBundleManager.UnloadAssetBundle(assetBundleName);
		}
	}
}
