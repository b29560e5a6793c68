/*
 * Builds and shows the stroll or ranking list. Each Init overload resets the element list, and the
 * search and ranking overloads instantiate one element per user under the scroll content. Show
 * activates the scroll view and loads the elements' images one at a time; Hide deactivates it,
 * which ends that loading after the current element.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// ストローリング＆ランキング画面のリストビュー
public class StrollListView : MonoBehaviour
{
	// Inspector
	[SerializeField] private ScrollRect scrollRect = null;
	[SerializeField] private GameObject	elementPrefab = null;

	// ローカル
	private GameManager gameManager;
	private List<StrollListElement> elementList;

	// メソッド
	public void Init(GameManager gameManager, ThumbnailListResponseJSON json, int selfUserId)
	{
		// ユーザ検索で取得したやつを呼ぶ

		// メンバ初期化
		this.gameManager = gameManager;
		elementList = new List<StrollListElement>();

		// リスト生成
		foreach (var user in json.response.user_list)
		{
			var element = Instantiate(elementPrefab).GetComponent<StrollListElement>();
			element.transform.SetParent(scrollRect.content, false);
			// Search results have no rank, so 0 hides the ranking panel; number fills the like
			// counter.
			element.Init(gameManager, user.user_id, user.thumbnail_url, user.name, user.number, false, 0, selfUserId == user.user_id);
			elementList.Add(element);
		}
	}

	public void Init(GameManager gameManager, RankingListResponseJSON json, int selfUserId)
	{
		// メンバ初期化
		this.gameManager = gameManager;
		elementList = new List<StrollListElement>();

		// リスト生成
		foreach (var rank in json.response.ranking_list)
		{
			var element = Instantiate(elementPrefab).GetComponent<StrollListElement>();
			element.transform.SetParent(scrollRect.content, false);
			// Converted to int once and used both for the element and for the own-garden check.
			var userId = System.Convert.ToInt32(rank.user_id);
			element.Init(gameManager, userId, rank.thumbnail_url, rank.name, rank.number, false, rank.rank, selfUserId == userId);
			elementList.Add(element);
		}
	}

	/// <summary>
	/// Leaves the list empty, so Show only activates the scroll view.
	/// </summary>
	public void Init(GameManager gameManager)
	{
		// ストローリング呼びだす場合はこのメソッド

		// メンバ初期化
		this.gameManager = gameManager;
		elementList = new List<StrollListElement>();
	}

	public void Show()
	{
		scrollRect.gameObject.SetActive(true);
		StartCoroutine(ShowInternal());
	}

	private IEnumerator ShowInternal()
	{
		// 一枚ずつ画像をロードする
		foreach (var element in elementList)
		{
			yield return element.Load();
			// Checked after each element finishes, so Hide stops the remaining downloads but not
			// the one in progress.
			if (!scrollRect.gameObject.activeSelf)
			{
				break;
			}
		}
	}

	public void Hide()
	{
		scrollRect.gameObject.SetActive(false);
	}
}
