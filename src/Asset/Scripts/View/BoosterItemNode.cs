/*
 * Drives one booster button that tracks a usable count, toggles selection, shows its description
 * once and opens a purchase modal when the player has none. btn_on.enabled is the selected flag.
 * Selecting takes one from the displayed count and deselecting gives it back.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BoosterItemNode : MonoBehaviour
{
	[SerializeField] private int itemId;
	[SerializeField] private Text numberText;
	[SerializeField] private GameObject buyBoostModalPrefab;
	[SerializeField] private Button btn;
	[SerializeField] private Image btn_on;
	[SerializeField] private GameObject descriptionObj;
	[SerializeField] private Text description;
	public int itemCount = 0;

	private GameManager gameManager;
	private Transform parent;
	private BoosterItemControllerEvent onClickNode;
	private UserGoodsListResponseJSON.Response data;
    private int count = 0;
    private bool isEverSelected;

	public void Init (int count, Transform parent, GameManager gameManager, bool isTutorial, BoosterItemControllerEvent onClickNode)
	{
        this.count = count;
		this.gameManager = gameManager;
		this.parent = parent;
		this.onClickNode = onClickNode;
		descriptionObj.SetActive (false);
		if (isTutorial) {
			btn.interactable = false;
		}
		numberText.text = "x" + count.ToString();
		gameManager.text.SetText(description, "BOOST_DESCRIPTION_" + itemId, 24, true);
	}

	public void SetCount(int count)
	{
		// While the node is selected, one item is held back from the count received: owning 3 with
		// the node on shows x2.
		this.count = count + (btn_on.enabled ? -1 : 0);
		numberText.text = "x" + this.count.ToString ();
	}

	public void OnClick ()
	{

		// The description appears only on the first click that selects an owned item. Raising the
		// shared event first hides every node's description, including this node's own.
		if (!descriptionObj.activeSelf && !btn_on.IsActive () && !isEverSelected && count > 0) {
			// 説明文を表示する
			onClickNode.Invoke (); // 全部の説明文をオフにする
			descriptionObj.SetActive (true);
			isEverSelected = true;
		} else {
			descriptionObj.SetActive (false);
		}

		// With nothing left and the node not selected, the purchase flow runs instead of a toggle.
		if (count <= 0 && !btn_on.enabled) {
			StartCoroutine (LoadNodeBoostItems());
		} else {
			count += btn_on.enabled ? 1 : -1;
			btn_on.enabled = !btn_on.enabled;
			numberText.text = "x" + count.ToString ();	
		}
	}

	IEnumerator LoadNodeBoostItems() {
		btn_on.enabled = false;
		yield return Instantiate (buyBoostModalPrefab).GetComponent<BuyBoostItemModal> ().Init (gameManager, parent, itemId, this).Open();
		numberText.text = "x" + itemCount;
		// itemCount is read only after the modal coroutine finishes, and it is added to the
		// current count.
		count += itemCount;
	}

	public int GetBoostItemId()
	{
		return itemId;
	}

	public bool GetBoostBtnPressed()
	{
		return btn_on.enabled;
	}

	public void SetDescription()
	{
		this.descriptionObj.SetActive (false);
	}


}
