/*
 * One reusable cell of the inventory list. Show places it at an x offset, fills in name and
 * quantity from its data and waits for the thumbnail. Hide clears and deactivates it, and a click
 * loads the decoration into the garden. Init must run first to cache the RectTransform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryElement : MonoBehaviour {
	public const int Width = 232;
	public const int HalfWidth = 116;

	[SerializeField] private Text newIcon;
	[SerializeField] private Image thumbnail;
	[SerializeField] private Text nameText;
	[SerializeField] private Text quantityText;

	private GameManager gameManager;
	private GardenView garden;
	private RectTransform rectTransform;
	private InventoryElementData data;

	public void Init(GameManager gameManager, GardenView garden) {
		this.gameManager = gameManager;
		this.garden = garden;
		this.rectTransform = this.GetComponent<RectTransform>();
	}

	public void Show(float x, InventoryElementData data) {
		this.rectTransform.anchoredPosition = new Vector2(x, 0);
		this.data = data;

		this.newIcon.enabled = false;
		this.gameManager.text.SetText(this.nameText, "DECORATION_" + data.id, 20);
		this.quantityText.text = data.quantity.ToString();

		this.gameObject.SetActive(true);

		this.StartCoroutine(this.ShowInternal());
	}
	
	private IEnumerator ShowInternal() {
		// The thumbnail may still be loading elsewhere, so this checks every frame until the data
		// holds one.
		if (!this.data.thumbnail) {
			yield return new WaitUntil(() => this.data.thumbnail);
		}
		this.thumbnail.sprite = data.thumbnail;
	}

	public void Hide() {
		// Stopping the wait keeps a recycled cell from later showing the previous data's
		// thumbnail.
		this.StopAllCoroutines();
		this.thumbnail.sprite = null;
		this.gameObject.SetActive(false);
	}

	public void OnClick() {
		// Items with a quantity of zero do nothing when clicked.
		if (data.quantity > 0) {
			garden.Load(data.id, data.quantity, true);
		}
	}
}
