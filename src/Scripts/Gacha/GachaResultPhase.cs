/*
 * Reveals gacha results one at a time. For each item it sets up the card and the name text, then
 * waits until OnClickNext sets isNext, and then ends the card. After the last item it asks the
 * parent scene to switch to the list phase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static GachaScene;

public class GachaResultPhase : MonoBehaviour
{
	[SerializeField] GachaResultItem resultItem;
	[SerializeField] Text itemName;
	GachaScene parent;
	GameManager gameManager;
	bool isNext;

	public void Init(GachaScene parent, GameManager gameManager)
	{
		this.parent = parent;
		this.gameManager = gameManager;
	}

	/// <summary>
	/// 結果を1つずつ表示 (タップで次へ)
	/// </summary>
	/// <param name="items"></param>
	/// <returns></returns>
	public IEnumerator Show(List<GachaItem> items)
	{
		gameObject.SetActive(true);

		foreach (GachaItem item in items) {
			// Cleared before each wait, so a tap from the previous item doesn't carry over and
			// skip this one.
			isNext = false;
			resultItem.Init(item);
			gameManager.text.SetText(itemName, item.name, 36, false);
			yield return new WaitUntil(() => isNext);
			resultItem.End();
		}

		// 全て表示したら一覧へ
		parent.GotoResultListPhase();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 画面タップで次の結果へ
	/// </summary>
	public void OnClickNext()
	{
		isNext = true;
	}
}
