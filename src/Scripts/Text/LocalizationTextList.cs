/*
 * Stores one language's key and text pairs, which GameTextManager copies into its lookup
 * dictionary.
 */
using System;
using UnityEngine;

/*
 * 言語ごとのテキスト一覧 (アセットバンドル localization/jp, localization/en)
 */
[CreateAssetMenu(menuName = "ScriptableObject/LocalizationTextList")]
public class LocalizationTextList : ScriptableObject
{
	public Item[] items;

	[Serializable]
	public class Item
	{
		public string key;
		public string text;
	}
}
