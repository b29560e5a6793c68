/*
 * Reorders the three character transforms, and this object, among their siblings to match each
 * layer entry. It holds no state and waits for nothing, so Init and SetIsNext do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class NovelActionLayer : MonoBehaviour, NovelActionInterface
{
	[SerializeField]
	Transform[] characters;

	//このクラスにエディターで割り当てたもの以外に必要なものをはアセット名で設定
	public NovelActionLayer GetInstance()
	{
		return this;
	}

	//次表示の為に初期化
	public void Init()
	{
	}

	public void SetIsNext(bool isNext)
	{
	}

	//このクラスのアクションを操作していく
	public IEnumerator PlayAction(NovelData data)
	{
		foreach (NovelData.LayerData value in data.Layer)
		{
			// Slots are right, left and center in that order. With several entries, the last one
			// decides.
			characters[0].SetSiblingIndex(value.RightLayer);
			characters[1].SetSiblingIndex(value.LeftLayer);
			characters[2].SetSiblingIndex(value.CenterLayer);
			// CharacterLayer true puts this object at sibling index 3, otherwise at index 2.
			this.transform.SetSiblingIndex(value.CharacterLayer ? 3 : 2);
		}

		// Yields once so the action takes one frame.
		yield return null;
	}
}
