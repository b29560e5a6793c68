/*
 * Loads decoration and character prefabs from asset bundles and hands out instances of them.
 * Decoration prefabs are cached per id. LoadDecoration and LoadDecorationAsync both set the
 * current id, stock quantity and owner flag. FetchDecoration then draws one instance per call from
 * that stock until it reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GardenEntityLoader
{
	private GameAssetBundleManager assetBundleManager;

	private int id;

	private Dictionary<int, IGardenDecoration> decorationPrefabMap;

	private IGardenCharacter characterPrefab;

	public int quantity
	{
		get;
		private set;
	}

	public bool hasOwner
	{
		get;
		private set;
	}

	public GardenEntityLoader(GameAssetBundleManager assetBundleManager)
	{
		this.assetBundleManager = assetBundleManager;
		id = 0;
		quantity = 0;
		decorationPrefabMap = new Dictionary<int, IGardenDecoration>();
	}

	/// <summary>
	/// Returns true when the prefab is already cached, so callers can skip the coroutine. The
	/// current id, quantity and owner flag are set either way.
	/// </summary>
	public bool LoadDecoration(int id, int quantity, bool hasOwner)
	{
		this.id = id;
		this.quantity = quantity;
		this.hasOwner = hasOwner;
		return decorationPrefabMap.ContainsKey(id);
	}

	public IEnumerator LoadDecorationAsync(int id, int quantity, bool hasOwner)
	{
		this.id = id;
		this.quantity = quantity;
		this.hasOwner = hasOwner;
		if (!decorationPrefabMap.ContainsKey(id))
		{
			GameAssetBundleLoader<GameObject> loader = assetBundleManager.DecorationPrefab(id);
			yield return loader.Load();
			decorationPrefabMap.Add(id, loader.asset.GetComponent<IGardenDecoration>());
		}
	}

	/// <summary>
	/// The prefab for the current id must already be cached, or the dictionary lookup throws.
	/// Example: after LoadDecoration(5, 3, true), three calls return instances and leave quantity
	/// at 0, and a fourth call returns null.
	/// </summary>
	public IGardenDecoration FetchDecoration()
	{
		if (quantity == 0)
		{
			return null;
		}
		quantity--;
		return UnityEngine.Object.Instantiate(decorationPrefabMap[id]).GetComponent<IGardenDecoration>();
	}

	/// <summary>
	/// Only the latest character prefab is kept, so each call replaces the previous one.
	/// </summary>
	public IEnumerator LoadCharacterAsync(int id)
	{
		GameAssetBundleLoader<GameObject> loader = assetBundleManager.CharacterSkinPrefab(id);
		yield return loader.Load();
		characterPrefab = loader.asset.GetComponent<IGardenCharacter>();
	}

	public IGardenCharacter FetchCharacter()
	{
		if (!characterPrefab)
		{
			return null;
		}
		return UnityEngine.Object.Instantiate(characterPrefab).GetComponent<IGardenCharacter>();
	}
}
