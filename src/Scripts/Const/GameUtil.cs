/*
 * Shared helpers that build icon asset names from a type and id, wrap text in rich-text color
 * tags, parse hex color strings, convert ints to enum values and shuffle lists in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameUtil
{
	/// <summary>
	/// アイテムアイコンの名前 (アセットバンドル icon/icon)
	/// </summary>
	public static string GetIconName(int typeId, int id)
	{
		return "icon_" + typeId + "_" + id;
	}
}

public static class GameExtensions
{
	/// <summary>
	/// リッチテキストで色をつける
	/// </summary>
	public static string ChangeColor(this string text, string hex)
	{
		return "<color=" + hex + ">" + text + "</color>";
	}

	public static Color ToColor(this string hex)
	{
		Color color;
		ColorUtility.TryParseHtmlString(hex, out color);
		return color;
	}

	public static T ToEnum<T>(this int value)
	{
		return (T)Enum.ToObject(typeof(T), value);
	}

	public static void Shuffle<T>(this List<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			// Range's int maximum is exclusive, so i + 1 lets an element stay put; with 3 items, i
			// = 2 picks j from 0 to 2.
			int j = UnityEngine.Random.Range(0, i + 1);
			T temp = list[i];
			list[i] = list[j];
			list[j] = temp;
		}
	}
}
