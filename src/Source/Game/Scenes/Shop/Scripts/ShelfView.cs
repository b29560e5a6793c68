/*
 * Shows the shop's goods as a horizontally scrolling shelf that builds views only for the visible
 * slice of a category-filtered list. Init receives the shared goods map, and Import or a category
 * toggle runs ApplyFilter, which rebuilds the sorted filtered list and sizes the scroll content.
 * Render then recycles element views between an active list and an inactive stack, and it runs
 * again on every scroll change. Collapse, Expand and the collapse toggle drive the Animator's Open
 * flag.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class ShelfView : MonoBehaviour
{
	// Inspector
	[SerializeField] private ScrollRect		scrollRect = null;
	[SerializeField] private GameObject		nothingView = null;
	[SerializeField] private Toggle			collapseButton = null;
	[Header("Prefab")]
	[SerializeField] private GameObject		shopElementPrefab = null;

	// ローカル
	private GameManager gameManager;
	private GardenView garden;
	/// <summary>
	/// Shared with the scene, which fills it after Init; ApplyFilter reads whatever it holds at
	/// call time.
	/// </summary>
	private Dictionary<int, ShopElementData> dataMap;
	private List<ShopElement> activeElementList;
	/// <summary>
	/// Pool of hidden elements that Render reuses before it instantiates any new prefab.
	/// </summary>
	private Stack<ShopElement> inactiveElementList;
	/// <summary>
	/// 0 matches every item in IsInCategory; the category toggles set 1 to 11.
	/// </summary>
	private int currentCategory;
	private List<ShopElementData> filteredList;
	private Animator animator;
	/// <summary>
	/// Set when the user closes the shelf with the toggle, so Expand leaves it closed.
	/// </summary>
	private bool closeManually;

	public void Init(GameManager gameManager, GardenView garden, Dictionary<int, ShopElementData> dataMap)
	{
		// メンバ変数初期化
		this.gameManager = gameManager;
		this.garden = garden;
		this.dataMap = dataMap;
		activeElementList = new List<ShopElement>();
		inactiveElementList = new Stack<ShopElement>();
		currentCategory = 0;
		filteredList = new List<ShopElementData>();
		animator = GetComponent<Animator>();
		closeManually = false;
	}

	public void Import()
	{
		ApplyFilter();
	}

	/// <summary>
	/// Sorting by id keeps slot positions stable for a category. Content width is the item count
	/// times 232, but at least the viewport width; for example 10 items give 2320.
	/// </summary>
	private void ApplyFilter()
	{
		// カテゴリーでフィルタリング
		filteredList = dataMap.Where(kvp => kvp.Value.IsInCategory(currentCategory)).OrderBy(kvp => kvp.Value.id).Select(kvp => kvp.Value).ToList();
		// スクロールできるサイズにする
		scrollRect.content.sizeDelta = new Vector2(Mathf.Max(scrollRect.viewport.rect.width, filteredList.Count * ShopElement.Width), scrollRect.viewport.rect.height);
		// グラフィカルに更新
		Render();
	}

	public void Render()
	{
		// リストが空のときは「商品がありません」を表示する
		nothingView.SetActive(filteredList.Count == 0);

		// 表示している要素を非アクティブにする
		for (var i = activeElementList.Count - 1; 0 <= i; i--)
		{
			// Walks backwards so RemoveAt always drops the last entry; every shown element goes
			// back to the pool before the visible range is rebuilt.
			var element = activeElementList[i];
			element.Hide();
			inactiveElementList.Push(element);
			activeElementList.RemoveAt(i);
		}

		// スクロールが一番左（ピクセル単位で取ってるので誤差が出ますので多少オーバーさせてますのでご理解を）を０とした時の、非表示になった要素個数
		var passedCount = Mathf.Max(0, Mathf.FloorToInt((-scrollRect.content.anchoredPosition.x) / ShopElement.Width));

		// 表示しなければならない要素範囲取得
		var showCount = Mathf.FloorToInt(scrollRect.viewport.rect.width + ShopElement.Width);			// NOTE: ちょっとだけ多く表示しときたいので
		// With the content scrolled to x = -500, passedCount is floor(500 / 232) = 2. A 1080-wide
		// viewport gives a showCount of 1312 pixels, so offset takes 0, 232 ... 1160 and six
		// elements are shown, indices 2 to 7, with index 2 placed at 2 * 232 + 116 = 580.
		int index;
		int offset;
		for (index = passedCount, offset = 0; index < filteredList.Count && offset < showCount; index++, offset += ShopElement.Width)
		{
			ShopElement element;
			if (0 < inactiveElementList.Count)
			{
				element = inactiveElementList.Pop();
			}
			else
			{
				// The pool is empty, so a new element is created under the scroll content and
				// wired once with the manager and garden; pooled elements keep that setup.
				element = Instantiate(shopElementPrefab).GetComponent<ShopElement>();
				element.transform.SetParent(scrollRect.content, false);
				element.Init(gameManager, garden);
			}

			// リストの要素位置更新
			var data = filteredList[index];
			// Started on the shelf rather than the element, so Hide's StopAllCoroutines on the
			// element does not cancel a load; LoadThumbnail's own guards absorb repeated Render
			// calls.
			StartCoroutine(data.LoadThumbnail(gameManager.assetBundle));
			// Centre of slot index, matching the content width set in ApplyFilter.
			element.SetPosition(index * ShopElement.Width + ShopElement.HalfWidth);
			element.Show(data);
			activeElementList.Add(element);
		}
	}

	public void Collapse()
	{
		// Disabled while a garden decoration is selected so the user cannot reopen the shelf; Open
		// is forced false whatever closeManually holds.
		collapseButton.enabled = false;
		animator.SetBool("Open", false);
	}

	public void Expand()
	{
		collapseButton.enabled = true;
		// A shelf the user closed stays closed after a deselect.
		if (!closeManually)
		{
			animator.SetBool("Open", true);
		}
	}

	// ボタン
	public void OnToggleCollapseButton(bool value)
	{
		animator.SetBool("Open", value);
		closeManually = !value;
	}

	/// <summary>
	/// The scroll value is ignored; Render recomputes the visible range from the content position.
	/// </summary>
	public void OnValueChanged(Vector2 v)
	{
		Render();
	}

	public void OnToggleCategoryAllButton(bool value)
	{
		// Only a true value refilters, so a toggle being switched off does nothing.
		if(value) {
			currentCategory = 0;
			ApplyFilter();
		}
	}

	public void OnToggleCategoryDradavanButton(bool value)
	{
		if(value) {
			currentCategory = 1;
			ApplyFilter();
		}
	}

	public void OnToggleCategoryBuildingButton(bool value)
	{
		if(value) {
			currentCategory = 2;
			ApplyFilter();
		}
	}

	public void OnToggleCategoryGardenButton(bool value)
	{
		if(value) {
			currentCategory = 3;
			ApplyFilter();
		}
	}

	public void OnToggleCategoryTileButton(bool value)
	{
		if(value) {
			currentCategory = 4;
			ApplyFilter();
		}
	}

	public void OnToggleCategoryInteriorButton(bool value)
	{
		if(value) {
			currentCategory = 5;
			ApplyFilter();
		}
	}

	public void OnToggleCategoryGadgetButton(bool value)
	{
		if(value)
		{
			currentCategory = 6;
			ApplyFilter();
		}
	}

	public void OnToggleCategoryToyButton(bool value)
	{
		if(value)
		{
			currentCategory = 7;
			ApplyFilter();
		}
	}

	public void OnToggleCategoryVehicleButton(bool value)
	{
		if(value)
		{
			currentCategory = 8;
			ApplyFilter();
		}
	}

	public void OnToggleCategoryFoodButton(bool value)
	{
		if(value)
		{
			currentCategory = 9;
			ApplyFilter();
		}
	}

	public void OnToggleCategoryAnimalButton(bool value)
	{
		if(value)
		{
			currentCategory = 10;
			ApplyFilter();
		}
	}

	public void OnToggleCategoryPlantButton(bool value)
	{
		if(value)
		{
			currentCategory = 11;
			ApplyFilter();
		}
	}
}
