/*
 * Loads one language's key/text list from an asset bundle into a dictionary and sets UI Text from
 * it. The scene manager checks available before showing tips. Lookups that miss log a warning and
 * return the key itself, so screens still show something. SetRawText applies the font size and
 * best-fit settings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/*
 * テキストマネージャー
 * キーから端末の言語のテキストを引いて表示する
 */
public class GameTextManager : MonoBehaviour
{
	Dictionary<string, string> texts = new Dictionary<string, string>();

	public bool available { get; private set; }

	public IEnumerator Init(GameAssetBundleManager assetBundleManager, SystemLanguage language)
	{
		GameAssetBundleLoader<LocalizationTextList> loader = assetBundleManager.LocalizedTextList(language);
		yield return loader.Load();

		if (loader.asset == null)
		{
			// When the load fails, available stays false and texts keeps its earlier contents,
			// empty on first boot, so lookups fall back to keys.
			yield break;
		}

		texts = new Dictionary<string, string>();
		foreach (LocalizationTextList.Item item in loader.asset.items)
		{
			// Assigning by indexer lets a duplicate key keep the last text instead of throwing.
			texts[item.key] = item.text;
		}
		available = true;
	}

	public string GetText(string key)
	{
		string text;
		if (key != null && texts.TryGetValue(key, out text))
		{
			return text;
		}
		Debug.LogWarning("[GameTextManager] " + key + " not found.");
		// A null key returns null; any other miss returns the key itself.
		return key;
	}

	public void SetText(Text text, string key, int size = 0, bool multiline = false)
	{
		SetRawText(text, GetText(key), size, multiline);
	}

	/// <summary>
	/// size: フォントサイズ, multiline: 複数行 (1行のテキストは枠に合わせて縮める)
	/// </summary>
	public void SetRawText(Text text, string rawText, int size = 0, bool multiline = false)
	{
		text.text = rawText;
		if (size > 0)
		{
			text.fontSize = size;
		}
		// Single-line text shrinks to fit its box; multiline text keeps its size and may overflow.
		text.resizeTextForBestFit = !multiline;
	}
}
