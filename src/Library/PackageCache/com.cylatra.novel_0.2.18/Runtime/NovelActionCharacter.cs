/*
 * Shows character portraits in a fixed set of UI image slots. GetInstance records each slot's
 * starting anchored position. GetAsset loads one texture per character and face pair into a cache
 * keyed "character_face". PlayAction then places each enabled entry at its slot's start plus its
 * offset and shows the cached texture. Init hides every slot and empties the cache, so GetAsset
 * must run again before the next PlayAction.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class NovelActionCharacter : MonoBehaviour, NovelActionInterface
{
	[SerializeField]
	Image[] characters;
	[SerializeField]
	Vector3[] initPositions;
	GameAssetBundleManager assetBundleManager;
	Dictionary<string, Texture2D> characterAsset = new Dictionary<string, Texture2D>();

	//このクラスにエディターで割り当てたもの以外に必要なものをはアセット名で設定
	public NovelActionCharacter GetInstance(GameAssetBundleManager assetBundleManager)
	{
		this.assetBundleManager = assetBundleManager;
		// Rebuilt from characters, so its length always matches the slot count and any serialized
		// values are replaced.
		initPositions = new Vector3[characters.Length];

		for (int i = 0; i < initPositions.Length; i++)
		{
			initPositions[i] = characters[i].rectTransform.anchoredPosition;
		}

		return this;
	}

	//次表示の為に初期化
	public void Init()
	{
		foreach (Image character in characters)
		{
			character.gameObject.SetActive(false);
		}
		characterAsset.Clear();
	}

	public void SetIsNext(bool isNext)
	{
	}

	//このアクションのアセット情報をASSETBUNDLEデータから取得する
	public IEnumerator GetAsset(NovelData data)
	{
		foreach (NovelData.CharacterData value in data.Character)
		{
			string spriteName = value.Character + "_" + value.Face;
			// Skips disabled entries and keys already cached, so a pair listed twice loads once.
			if (characterAsset.ContainsKey(spriteName)
				|| !value.IsEnable)
			{
				continue;
			}
			GameAssetBundleLoader<Texture2D> loader = assetBundleManager.CharacterData(value.Character, value.Face);
			yield return loader.Load();
			characterAsset.Add(spriteName, loader.asset);
		}
	}

	public Image[] GetCharacters()
	{
		return characters;
	}

	//このクラスのアクションを操作していく
	public IEnumerator PlayAction(NovelData data)
	{
		foreach (NovelData.CharacterData value in data.Character)
		{
			// Position indexes both characters and initPositions, so it must be below the slot
			// count.
			Image character = characters[value.Position];
			if (!value.IsEnable)
			{
				character.gameObject.SetActive(value.IsEnable);
				continue;
			}
			// Offsets add to the recorded start, not the current position, so they never
			// accumulate: start (100,0) with offset (20,0) always gives (120,0).
			character.rectTransform.anchoredPosition = initPositions[value.Position] + value.OffsetPosition;
			string key = value.Character + "_" + value.Face;
			ChangeCharacter(value.Position, key);
		}

		yield return null;
	}

	//キャラクター画像の変更
	public void ChangeCharacter(int position, string name)
	{
		// The sprite covers the whole texture with its pivot at the bottom-left, and the next line
		// sizes the image to the texture's pixel dimensions.
		Sprite sprite = Sprite.Create(characterAsset[name], new Rect(0, 0, characterAsset[name].width, characterAsset[name].height), Vector2.zero);
		characters[position].rectTransform.sizeDelta = new Vector2(characterAsset[name].width, characterAsset[name].height);
		characters[position].sprite = sprite;
		characters[position].gameObject.SetActive(true);
	}
}
