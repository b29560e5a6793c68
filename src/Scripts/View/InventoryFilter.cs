/// <summary>
/// Holds the inventory's filter and sort settings and tests decoration entries against them. A new
/// filter starts with the given category, newest-acquired-first sorting and every season and rarity
/// flag on, so everything in that category matches. isMatching first rejects an entry that fails
/// the category check, where category 0 passes everything. It then rejects one whose season (0 to
/// 4) or rarity (1 to 5) flag is off; values outside those ranges fall through their switch and are
/// not filtered. For example, season 2 with seasonSummer false returns false. CopyFrom copies every
/// field, including sortingOrder, which isMatching never reads.
/// </summary>
public class InventoryFilter {
	public int category;
	public SortingOrder sortingOrder;
	public bool seasonNone;
	public bool seasonSpring;
	public bool seasonSummer;
	public bool seasonAutumn;
	public bool seasonWinter;
	public bool rarity1;
	public bool rarity2;
	public bool rarity3;
	public bool rarity4;
	public bool rarity5;

	public enum SortingOrder {
		DescendingByGetDate,
		AscendingByGetDate,
		DescendingByReleaseDate,
		AscendingByReleaseDate
	}

	public InventoryFilter(int category) {
		this.category = category;
		this.sortingOrder = SortingOrder.DescendingByGetDate;
		this.seasonNone = true;
		this.seasonSpring = true;
		this.seasonSummer = true;
		this.seasonAutumn = true;
		this.seasonWinter = true;
		this.rarity1 = true;
		this.rarity2 = true;
		this.rarity3 = true;
		this.rarity4 = true;
		this.rarity5 = true;
	}

	public void CopyFrom(InventoryFilter source) {
		this.category = source.category;
		this.sortingOrder = source.sortingOrder;
		this.seasonNone = source.seasonNone;
		this.seasonSpring = source.seasonSpring;
		this.seasonSummer = source.seasonSummer;
		this.seasonAutumn = source.seasonAutumn;
		this.seasonWinter = source.seasonWinter;
		this.rarity1 = source.rarity1;
		this.rarity2 = source.rarity2;
		this.rarity3 = source.rarity3;
		this.rarity4 = source.rarity4;
		this.rarity5 = source.rarity5;
	}

	public bool isMatching(InventoryElementData data) {
		if (data.IsInCategory(this.category) == false) {
			return false;
		}
		switch (data.season) {
		case 0:
			if (this.seasonNone == false) {
				return false;
			}
			break;
		case 1:
			if (this.seasonSpring == false) {
				return false;
			}
			break;
		case 2:
			if (this.seasonSummer == false) {
				return false;
			}
			break;
		case 3:
			if (this.seasonAutumn == false) {
				return false;
			}
			break;
		case 4:
			if (this.seasonWinter == false) {
				return false;
			}
			break;
		}
		switch (data.rarity) {
		case 1:
			if (this.rarity1 == false) {
				return false;
			}
			break;
		case 2:
			if (this.rarity2 == false) {
				return false;
			}
			break;
		case 3:
			if (this.rarity3 == false) {
				return false;
			}
			break;
		case 4:
			if (this.rarity4 == false) {
				return false;
			}
			break;
		case 5:
			if (this.rarity5 == false) {
				return false;
			}
			break;
		}
		return true;
	}
}
