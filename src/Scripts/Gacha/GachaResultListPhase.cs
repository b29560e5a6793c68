/*
 * Shows all gacha results at once. Show activates the phase, hides the shared detail panel and
 * adds one prefab row per item under content. Each row is given the detail object so it can open
 * it when tapped. Show finishes within one frame, and the back button reloads the Gacha scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static GachaScene;

public class GachaResultListPhase : MonoBehaviour
{
	[SerializeField] GameObject resultItemPrefab;
	[SerializeField] Transform content;
	[SerializeField] GachaDetail detail;
	GameManager gameManager;

	public void Init(GachaScene parent, GameManager gameManager)
	{
		this.gameManager = gameManager;
	}

	/// <summary>
	/// 結果を一覧で表示 (タップで詳細)
	/// </summary>
	/// <param name="items"></param>
	/// <returns></returns>
	public IEnumerator Show(List<GachaItem> items)
	{
		gameObject.SetActive(true);

		// 詳細はアイテムのタップで開く
		detail.SetGameManager(gameManager);
		detail.gameObject.SetActive(false);

		foreach (GachaItem item in items) {
			var obj = Instantiate(resultItemPrefab);
			obj.transform.SetParent(content);
			// SetParent keeps the world transform, so the local scale can come out scaled by the
			// parent; resetting it gives each row its prefab size.
			obj.transform.localScale = Vector3.one;
			var resultItem = obj.GetComponent<GachaResultItem>();
			resultItem.Init(item);
			resultItem.SetDetailObject(detail.gameObject);
		}
		yield break;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 戻るボタン: ガチャ一覧へ (ヘッダーは新しい数で)
	/// </summary>
	public void OnClickBackButton()
	{
		gameManager.scene.ChangeScene(GameSceneName.Gacha);
	}
}
