/*
 * Lets the player edit an InventoryFilter's sort order, seasons and rarities on a working copy.
 * Open parents the modal, creates source from the caller's category and keeps the caller's filter
 * as target. It then sets the toggles from target, waits through Show, and waits until isOpening
 * turns false. The toggle handlers write only into source. OK copies source into target, Cancel
 * leaves target unchanged, and both hide the modal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryFilterModal : IModal {
	[SerializeField] private Toggle descendingByGetDateToggle;
	[SerializeField] private Toggle ascendingByGetDateToggle;
	[SerializeField] private Toggle descendingByReleaseDateToggle;
	[SerializeField] private Toggle ascendingByReleaseDateToggle;
	[SerializeField] private Toggle seasonNoneToggle;
	[SerializeField] private Toggle seasonSpringToggle;
	[SerializeField] private Toggle seasonSummerToggle;
	[SerializeField] private Toggle seasonAutumnToggle;
	[SerializeField] private Toggle seasonWinterToggle;
	[SerializeField] private Toggle rarity1Toggle;
	[SerializeField] private Toggle rarity2Toggle;
	[SerializeField] private Toggle rarity3Toggle;
	[SerializeField] private Toggle rarity4Toggle;
	[SerializeField] private Toggle rarity5Toggle;
	[Header("Localization")]
	[SerializeField] private Text titleText;
	[SerializeField] private Text sortCaptionText;
	[SerializeField] private Text descendingByGetDateText;
	[SerializeField] private Text ascendingByGetDateText;
	[SerializeField] private Text descendingByReleaseDateText;
	[SerializeField] private Text ascendingByReleaseDateText;
	[SerializeField] private Text filterCaptionText;
	[SerializeField] private Text seasonSectionText;
	[SerializeField] private Text seasonNoneText;
	[SerializeField] private Text seasonSpringText;
	[SerializeField] private Text seasonSummerText;
	[SerializeField] private Text seasonAutumnText;
	[SerializeField] private Text seasonWinterText;
	[SerializeField] private Text raritySectionText;
	[SerializeField] private Text rarity1Text;
	[SerializeField] private Text rarity2Text;
	[SerializeField] private Text rarity3Text;
	[SerializeField] private Text rarity4Text;
	[SerializeField] private Text rarity5Text;
	[SerializeField] private Text selectAllButtonText;
	[SerializeField] private Text deselectAllButtonText;
	[SerializeField] private Text cancelButtonText;
	[SerializeField] private Text okButtonText;

	/// <summary>
	/// The working copy edited by the toggle handlers. It is built from the category alone, so its
	/// other settings start from the InventoryFilter constructor until the handlers set them.
	/// </summary>
	private InventoryFilter source;
	/// <summary>
	/// The caller's filter, written only by OnClickOKButton.
	/// </summary>
	private InventoryFilter target;

	public IEnumerator Open(Transform parent, InventoryFilter filter) {
		transform.SetParent(parent, false);

		source = new InventoryFilter(filter.category);
		target = filter;

		// Only the toggle matching the current order is switched on, and an order outside these
		// four cases turns none on.
		switch (filter.sortingOrder) {
		case InventoryFilter.SortingOrder.DescendingByGetDate:
			descendingByGetDateToggle.isOn = true;
			break;
		case InventoryFilter.SortingOrder.AscendingByGetDate:
			ascendingByGetDateToggle.isOn = true;
			break;
		case InventoryFilter.SortingOrder.DescendingByReleaseDate:
			descendingByReleaseDateToggle.isOn = true;
			break;
		case InventoryFilter.SortingOrder.AscendingByReleaseDate:
			ascendingByReleaseDateToggle.isOn = true;
			break;
		}

		seasonNoneToggle.isOn = filter.seasonNone;
		seasonSpringToggle.isOn = filter.seasonSpring;
		seasonSummerToggle.isOn = filter.seasonSummer;
		seasonAutumnToggle.isOn = filter.seasonAutumn;
		seasonWinterToggle.isOn = filter.seasonWinter;
		rarity1Toggle.isOn = filter.rarity1;
		rarity2Toggle.isOn = filter.rarity2;
		rarity3Toggle.isOn = filter.rarity3;
		rarity4Toggle.isOn = filter.rarity4;
		rarity5Toggle.isOn = filter.rarity5;

		yield return Show();

		// Because Open returns only after the modal closes, a caller that yields on it, as the
		// inventory view does, can refilter once the choice is made.
		yield return new WaitWhile(() => isOpening);
	}

	/// <summary>
	/// Sets every season and rarity toggle to the same state.
	/// </summary>
	public void FilterAll(bool value) {
		FilterAllSeason(value);
		FilterAllRarity(value);
	}

	public void OnClickOKButton() {
		// CopyFrom runs before hiding, so the caller sees the new settings once Open returns.
		target.CopyFrom(source);
		StartCoroutine(Hide(true));
	}

	public void OnClickCancelButton() {
		StartCoroutine(Hide(true));
	}

	/// <summary>
	/// Calls with false are ignored, so only the sort toggle switching on changes the order. The
	/// three handlers below work the same way.
	/// </summary>
	public void ToggleDescendingByGetDate(bool value) {
		if (value) {
			source.sortingOrder = InventoryFilter.SortingOrder.DescendingByGetDate;
		}
	}

	public void ToggleAscendingByGetDate(bool value) {
		if (value) {
			source.sortingOrder = InventoryFilter.SortingOrder.AscendingByGetDate;
		}
	}

	public void ToggleDescendingByReleaseDate(bool value) {
		if (value) {
			source.sortingOrder = InventoryFilter.SortingOrder.DescendingByReleaseDate;
		}
	}

	public void ToggleAscendingByReleaseDate(bool value) {
		if (value) {
			source.sortingOrder = InventoryFilter.SortingOrder.AscendingByReleaseDate;
		}
	}

	/// <summary>
	/// Changes the toggles, not source. Source follows only through whatever handlers the toggles
	/// invoke when their state changes.
	/// </summary>
	public void FilterAllSeason(bool value) {
		seasonNoneToggle.isOn = value;
		seasonSpringToggle.isOn = value;
		seasonSummerToggle.isOn = value;
		seasonAutumnToggle.isOn = value;
		seasonWinterToggle.isOn = value;
	}

	/// <summary>
	/// The season and rarity handlers copy each toggle's state straight into source, whether it is
	/// on or off.
	/// </summary>
	public void FilterSeasonNone(bool value) {
		source.seasonNone = value;
	}

	public void FilterSeasonSpring(bool value) {
		source.seasonSpring = value;
	}

	public void FilterSeasonSummer(bool value) {
		source.seasonSummer = value;
	}

	public void FilterSeasonAutumn(bool value) {
		source.seasonAutumn = value;
	}

	public void FilterSeasonWinter(bool value) {
		source.seasonWinter = value;
	}

	public void FilterAllRarity(bool value) {
		rarity1Toggle.isOn = value;
		rarity2Toggle.isOn = value;
		rarity3Toggle.isOn = value;
		rarity4Toggle.isOn = value;
		rarity5Toggle.isOn = value;
	}

	public void FilterRarity1(bool value) {
		source.rarity1 = value;
	}

	public void FilterRarity2(bool value) {
		source.rarity2 = value;
	}

	public void FilterRarity3(bool value) {
		source.rarity3 = value;
	}

	public void FilterRarity4(bool value) {
		source.rarity4 = value;
	}

	public void FilterRarity5(bool value) {
		source.rarity5 = value;
	}
}
