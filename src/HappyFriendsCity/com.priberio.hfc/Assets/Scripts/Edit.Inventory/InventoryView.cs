/*
 * Shows owned goods as a horizontally scrolling strip drawn with a small pool of reused element
 * objects. Init wires the garden's add, remove, select and deselect events and must run first, and
 * Dispose removes the same listeners. Import fills dataMap, ApplyFilter turns it into the sorted
 * filteredList and sizes the scroll content, and Render draws only the slice that falls inside the
 * viewport. Scrolling, garden edits and filter changes all end in one of these two steps.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class InventoryView : MonoBehaviour {
	[SerializeField] private ScrollRect scrollRect = null;
	[SerializeField] private GameObject recommendView = null;
	[SerializeField] private Toggle collapseButton = null;
	[Header("Prefab")]
	[SerializeField] private GameObject inventoryElementPrefab = null;
	[SerializeField] private GameObject inventoryFilterModalPrefab = null;

	private EditScene parent;
	private GameManager gameManager;
	private GardenView garden;
	private Canvas canvas;
	private Animator animator;
	/// <summary>
	/// Set when the player closes the panel with the collapse toggle, and checked when a decoration
	/// is deselected.
	/// </summary>
	private bool closeManually;
	/// <summary>
	/// The pool holds elements drawn by the last Render and hidden ones kept for reuse, so new
	/// instances are made only when the stack is empty.
	/// </summary>
	private List<InventoryElement> activeElementList;
	private Stack<InventoryElement> inactiveElementList;
	private InventoryFilter filter;
	private Dictionary<int, InventoryElementData> dataMap;
	private List<InventoryElementData> filteredList;

	public void Init(EditScene parent, GameManager gameManager, GardenView garden, Canvas canvas) {
		this.parent = parent;
		this.gameManager = gameManager;
		this.garden = garden;
		this.canvas = canvas;
	
		animator = GetComponent<Animator>();
		closeManually = false;

		activeElementList = new List<InventoryElement>();
		inactiveElementList = new Stack<InventoryElement>();

		filter = new InventoryFilter(0);
		dataMap = new Dictionary<int, InventoryElementData>();
		filteredList = new List<InventoryElementData>();

		garden.onAdd.AddListener(OnAddDecoration);
		garden.onRemove.AddListener(OnRemoveDecoration);
		garden.onSelect.AddListener(OnSelectDecoration);
		garden.onDeselect.AddListener(OnDeselectDecoration);
	}

	public void Dispose() {
		garden.onAdd.RemoveListener(OnAddDecoration);
		garden.onRemove.RemoveListener(OnRemoveDecoration);
		garden.onSelect.RemoveListener(OnSelectDecoration);
		garden.onDeselect.RemoveListener(OnDeselectDecoration);
	}

	public void Import(UserGoodsListResponseJSON json) {
		for (int i = 0; i < json.response.Length; i++) {
			UserGoodsListResponseJSON.Response r = json.response[i];

			InventoryElementData data = new InventoryElementData(r.goods_id, r.get_date, r.release_date, r.season_month, r.rare_id, r.have_number);
			for (int j = 0; j < r.category_ids.Length; j++) {
				data.AddCategory(r.category_ids[j]);
			}
			// Dictionary.Add throws an ArgumentException if a goods id already in dataMap arrives
			// again.
			dataMap.Add(data.id, data);
		}

		ApplyFilter();
	}

	private void ApplyFilter() {
		IEnumerable<KeyValuePair<int, InventoryElementData>> filtered = dataMap.Where((KeyValuePair<int, InventoryElementData> kvp) => {
			return filter.isMatching(kvp.Value);
		});

		// A sortingOrder outside these four cases leaves items in dictionary enumeration order.
		switch (filter.sortingOrder) {
		case InventoryFilter.SortingOrder.DescendingByGetDate:
			filtered = filtered.OrderByDescending((KeyValuePair<int, InventoryElementData> kvp) => { return kvp.Value.getDate; });
			break;
		case InventoryFilter.SortingOrder.AscendingByGetDate:
			filtered = filtered.OrderBy((KeyValuePair<int, InventoryElementData> kvp) => { return kvp.Value.getDate; });
			break;
		case InventoryFilter.SortingOrder.DescendingByReleaseDate:
			filtered = filtered.OrderByDescending((KeyValuePair<int, InventoryElementData> kvp) => { return kvp.Value.releaseDate; });
			break;
		case InventoryFilter.SortingOrder.AscendingByReleaseDate:
			filtered = filtered.OrderBy((KeyValuePair<int, InventoryElementData> kvp) => { return kvp.Value.releaseDate; });
			break;
		}

		filteredList = filtered.Select((KeyValuePair<int, InventoryElementData> kvp) => { return kvp.Value; }).ToList();

		// Content is at least as wide as the viewport. With slot width 100 and a 600 viewport, 3
		// items give 600 and 10 items give 1000; the height follows the viewport.
		scrollRect.content.sizeDelta = new Vector2(Mathf.Max(scrollRect.viewport.rect.width, filteredList.Count * InventoryElement.Width), scrollRect.viewport.rect.height);
		Render();
	}

	private void Render() {
		// 非表示
		recommendView.SetActive(filteredList.Count == 0);
		for (int i = activeElementList.Count - 1; i >= 0; i--) {
			InventoryElement element = activeElementList[i];
			element.Hide();
			inactiveElementList.Push(element);
			activeElementList.RemoveAt(i);
		}

		// The first visible index comes from the scroll offset. With slot width 100 and content
		// anchored at x = -250, 250/100 = 2.5 floors to 2. The Max keeps it at 0 when the content
		// is pulled right past its start.
		int graphicCullFrom = Mathf.Max(0, Mathf.FloorToInt(-scrollRect.content.anchoredPosition.x / InventoryElement.Width));
		// This is the pixel span to fill, one slot wider than the viewport so that partly visible
		// slots are covered. A 600 viewport with slot width 100 gives 700, so the loop draws
		// offsets 0 to 600: seven elements, indices 2 to 8 in the example above, stopping early at
		// the end of filteredList.
		int graphicCullTo = Mathf.FloorToInt(scrollRect.viewport.rect.width + InventoryElement.Width);

		// 表示
		for (int i = graphicCullFrom, offset = 0; i < filteredList.Count && offset < graphicCullTo; i++, offset += InventoryElement.Width) {
			InventoryElement element;
			if (inactiveElementList.Count > 0) {
				element = inactiveElementList.Pop();
			} else {
				element = Instantiate(inventoryElementPrefab).GetComponent<InventoryElement>();
				element.transform.SetParent(scrollRect.content, false);
				element.Init(gameManager, garden);
			}
			InventoryElementData d = filteredList[i];
			StartCoroutine(d.LoadThumbnail(gameManager.assetBundle));
			// The position is the centre of slot i, i * Width + HalfWidth, measured from the
			// content's left edge, so it does not depend on the scroll offset.
			element.Show(i * InventoryElement.Width + InventoryElement.HalfWidth, d);
			activeElementList.Add(element);
		}
	}

	/// <summary>
	/// Placing a decoration takes one from the owned count of the same goods id, and ids not in
	/// dataMap are ignored. Only Render runs, not ApplyFilter, so the item keeps its place in the
	/// list.
	/// </summary>
	private void OnAddDecoration(IGardenDecoration decoration) {
		InventoryElementData data;
		if (dataMap.TryGetValue(decoration.id, out data)) {
			data.quantity--;
			Render();
		}
	}

	private void OnRemoveDecoration(IGardenDecoration decoration) {
		InventoryElementData data;
		if (dataMap.TryGetValue(decoration.id, out data)) {
			data.quantity++;
			Render();
		}
	}

	private void OnSelectDecoration(IGardenDecoration decoration) {
		collapseButton.enabled = false;
		collapseButton.isOn = false;
		animator.SetBool("Open", false);
	}

	/// <summary>
	/// Unlocks the toggle and reopens the panel unless the player had closed it by hand.
	/// </summary>
	private void OnDeselectDecoration(IGardenDecoration decoration) {
		collapseButton.enabled = true;
		collapseButton.isOn = true;
		if (!closeManually) {
			animator.SetBool("Open", true);
		}
	}

	public void OnToggleCollapseButton(bool value) {
		animator.SetBool("Open", value);
		closeManually = !value;
	}

	public void OnValueChanged(Vector2 v) {
		Render();
	}

	public void OnClickFilterButton() {
		StartCoroutine(OnClickFilterButtonInternal());
	}

	/// <summary>
	/// The modal's Open coroutine returns only after the modal has closed, so ApplyFilter runs with
	/// whatever the modal copied into filter.
	/// </summary>
	private IEnumerator OnClickFilterButtonInternal() {
		yield return Instantiate(inventoryFilterModalPrefab).GetComponent<InventoryFilterModal>().Open(canvas.transform, filter);
		ApplyFilter();
	}

	public void OnClickShopButton() {
		parent.OnClickShopButton();
	}

	public void OnClickGachaButton() {
		parent.OnClickGachaButton();
	}

	/// <summary>
	/// Calls with false are ignored, so only a toggle turning on sets the category and refilters.
	/// The handlers below follow the same pattern with values 1 to 11.
	/// </summary>
	public void OnToggleCategoryAllButton(bool value) {
		if (value) {
			filter.category = 0;
			ApplyFilter();
		}
	}

	public void OnToggleCategoryDradavanButton(bool value) {
		if (value) {
			filter.category = 1;
			ApplyFilter();
		}
	}

	public void OnToggleCategoryBuildingButton(bool value) {
		if (value) {
			filter.category = 2;
			ApplyFilter();
		}
	}

	public void OnToggleCategoryGardenButton(bool value) {
		if (value) {
			filter.category = 3;
			ApplyFilter();
		}
	}

	public void OnToggleCategoryTileButton(bool value) {
		if (value) {
			filter.category = 4;
			ApplyFilter();
		}
	}

	public void OnToggleCategoryInteriorButton(bool value) {
		if (value) {
			filter.category = 5;
			ApplyFilter();
		}
	}

	public void OnToggleCategoryGadgetButton(bool value) {
		if (value) {
			filter.category = 6;
			ApplyFilter();
		}
	}

	public void OnToggleCategoryToyButton(bool value) {
		if (value) {
			filter.category = 7;
			ApplyFilter();
		}
	}

	public void OnToggleCategoryVehicleButton(bool value) {
		if (value) {
			filter.category = 8;
			ApplyFilter();
		}
	}

	public void OnToggleCategoryFoodButton(bool value) {
		if (value) {
			filter.category = 9;
			ApplyFilter();
		}
	}

	public void OnToggleCategoryAnimalButton(bool value) {
		if (value) {
			filter.category = 10;
			ApplyFilter();
		}
	}

	public void OnToggleCategoryPlantButton(bool value) {
		if (value) {
			filter.category = 11;
			ApplyFilter();
		}
	}
}
