/*
 * Runs one NovelActionChange per character slot, pairing changeEffect[i] with characters[i], so
 * characters needs at least as many entries. GetAsset loads each entry's texture into a cache
 * keyed by character and face. PlayAction turns those textures into sprites and starts every
 * slot's change at the same time, then waits for all of them. GetAsset must finish for the same
 * data before PlayAction, or the cache lookup throws. Init resets every slot and empties the
 * cache.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class NovelActionChangeController : MonoBehaviour, NovelActionInterface
{
	[SerializeField]
	NovelActionChange[] changeEffect;
	GameAssetBundleManager assetBundleManager;
	bool isNext;
	Dictionary<string, Texture2D> changeAsset = new Dictionary<string, Texture2D>();

	//初期化
	public NovelActionChangeController GetInstance(GameAssetBundleManager assetBundleManager, Image[] characters)
	{
		this.assetBundleManager = assetBundleManager;

		for (int i = 0; i < changeEffect.Length; i++)
		{
			changeEffect[i].GetInstance(characters[i]);
		}

		return this;
	}

	//次表示の為に初期化
	public void Init()
	{
		foreach (NovelActionChange nac in changeEffect)
		{
			nac.Init();
		}
		changeAsset.Clear();
	}

	public void SetIsNext(bool isNext)
	{
		foreach (NovelActionChange nac in changeEffect)
		{
			nac.SetIsNext(isNext);
		}
	}

	//このアクションのアセット情報をASSETBUNDLEデータから取得する
	public IEnumerator GetAsset(NovelData data)
	{
		foreach (NovelData.ChangeData value in data.Change)
		{
			// For Character "hero" and Face "smile" the key is "hero_smile". Entries that repeat a
			// key are loaded only once.
			string spriteName = value.Character + "_" + value.Face;
			if (changeAsset.ContainsKey(spriteName))
			{
				continue;
			}
			GameAssetBundleLoader<Texture2D> loader = assetBundleManager.CharacterData(value.Character, value.Face);
			yield return loader.Load();
			// Add would throw on a duplicate key, but the ContainsKey check above rules that out.
			changeAsset.Add(spriteName, loader.asset);
		}
	}

	//このクラスのアクションを操作していく
	public IEnumerator PlayAction(NovelData data)
	{
		List<Coroutine> lineActions = new List<Coroutine>();

		foreach (NovelData.ChangeData value in data.Change)
		{
			// Position selects the slot directly and must be a valid index into changeEffect.
			NovelActionChange nac = changeEffect[value.Position];
			string key = value.Character + "_" + value.Face;
			// A new Sprite covering the whole texture is made on every play, with its pivot at the
			// bottom-left corner.
			Sprite sprite = Sprite.Create(changeAsset[key], new Rect(0, 0, changeAsset[key].width, changeAsset[key].height), Vector2.zero);

			lineActions.Add(StartCoroutine(nac.PlayAction(value, sprite)));
		}

		// All coroutines were started before this loop, so they run together. Yielding each in
		// turn finishes only when all are done.
		foreach (Coroutine cor in lineActions)
		{
			yield return cor;
		}
	}
}
