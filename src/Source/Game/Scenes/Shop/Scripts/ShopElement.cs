/*
 * Displays one shop item in a shelf slot: price, quantity, lock state, localized name, and a
 * thumbnail that is applied once it exists. ShelfView calls Init once per instance, then
 * SetPosition, Show and Hide repeatedly as the element is pooled; a click passes the item's id to
 * the garden.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ShopElement : MonoBehaviour
{
	// 定数
	public const int Width = 232;
	/// <summary>
	/// 116, the offset from a slot's left edge to its centre.
	/// </summary>
	public const int HalfWidth = Width / 2;

	// Inspector
	[SerializeField] private Image			thumbnail = null;
	[SerializeField] private GameObject		newIconObject = null;
	[SerializeField] private GameObject		lockIconObject = null;
	[SerializeField] private Text			priceCounter = null;
	[SerializeField] private Text			quantityCounter = null;
	[Header("Localization")]
	[SerializeField] private Text			nameText = null;		// アイコン下の名前テキスト

	// ローカル
	private GameManager gameManager;
	private GardenView garden;
	private RectTransform rectTransform;
	private Button button;
	private ShopElementData data;

	public void Init(GameManager gameManager, GardenView garden)
	{
		this.gameManager = gameManager;
		this.garden = garden;

		// メンバ初期化
		rectTransform = GetComponent<RectTransform>();
		button = GetComponent<Button>();
	}

	public void SetPosition(float x)
	{
		rectTransform.anchoredPosition = new Vector2(x, 0);
	}

	public void Show(ShopElementData data)
	{
		this.data = data;
		// Locked items cannot be clicked and show the lock icon.
		button.interactable = !data.isLock;
		lockIconObject.SetActive(data.isLock);
		newIconObject.SetActive(false);
		// サムネイルは、ShelfViewのRenderの際にリクエストしているので、ここではロード要求しない
		priceCounter.text = data.price.ToString("#,0");
		quantityCounter.text = data.quantity.ToString("#,0");
		// The name key is the prefix joined with the decoration id, so id 15 gives DECORATION_15.
		gameManager.text.SetText(nameText, "DECORATION_" + data.id, 20, true);
		gameObject.SetActive(true);
		StartCoroutine(ShowInternal());
	}

	/// <summary>
	/// WaitUntil checks every frame until the data's thumbnail becomes non-null, then the sprite is
	/// applied.
	/// </summary>
	private IEnumerator ShowInternal()
	{
		if (!data.thumbnail)
		{
			yield return new WaitUntil(() => data.thumbnail);
		}

		thumbnail.sprite = data.thumbnail;
	}

	public void Hide()
	{
		// Stops a pending thumbnail wait so a reused element never receives a sprite from its
		// previous item.
		StopAllCoroutines();
		thumbnail.sprite = null;
		gameObject.SetActive(false);
	}

	public void OnClick()
	{
		// 入手画面を開かず、直接ガーデンビューに飾る
		garden.Load(data.id, 1, false);
	}
}
