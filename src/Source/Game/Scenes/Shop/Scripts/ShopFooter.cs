/*
 * Drives the shop footer: the running total of goods placed in the garden, the switch between
 * cart, empty-cart and purchase buttons, and the reset and purchase flows. The scene adjusts
 * totalPrice as decorations are added or removed, and the setter redraws the counter and the cart
 * buttons. Init subscribes to the cart view's show and hide events, and Dispose unsubscribes them
 * when the scene exits. Reset and purchase run as coroutines that wait on modal dialogs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// ショップ画面のフッター
public class ShopFooter : MonoBehaviour
{
	// Inspector
	[SerializeField] private Text		totalPriceCounter = null;
	[SerializeField] private GameObject	cartButtonObject = null;
	[SerializeField] private GameObject	cartButtonNoneObject = null;
	[SerializeField] private GameObject	purchaseButtonObject = null;
	[Header("Localization")]
	[SerializeField] private Text		totalPriceText = null;
	[SerializeField] private Text		resetButtonText = null;
	[SerializeField] private Text		cartButtonText = null;
	[SerializeField] private Text		purchaseButtonText = null;

	// ローカル
	private GameManager gameManager;
	private CartView cartView;
	private	Canvas canvas;
	private safeint _totalPrice;

	/// <summary>
	/// Every write refreshes the label and the cart buttons; a total of zero or below counts as an
	/// empty cart.
	/// </summary>
	public int totalPrice
	{
		get { return _totalPrice.value; }
		set
		{
			_totalPrice.value = value;
			totalPriceCounter.text = _totalPrice.value.ToString("#,0");

			// 見た目の調整（カートが0なら表示しない）
			var isEmpty = totalPrice <= 0;
			cartButtonObject.SetActive(!isEmpty);
			cartButtonNoneObject.SetActive(isEmpty);
		}
	}

	public void Init(GameManager gameManager, CartView cartView, Canvas canvas)
	{
		this.gameManager = gameManager;
		this.cartView = cartView;
		this.canvas = canvas;
		_totalPrice = new safeint(0);

		cartView.onShow.AddListener(OnShowCartView);
		cartView.onHide.AddListener(OnHideCartView);
	}

	public void Dispose()
	{
		cartView.onShow.RemoveListener(OnShowCartView);
		cartView.onHide.RemoveListener(OnHideCartView);
	}

	/// <summary>
	/// Only the cart button is hidden here; the empty-cart button keeps whatever state the last
	/// total set.
	/// </summary>
	private void OnShowCartView()
	{
		// 購入ボタンを表示する
		cartButtonObject.SetActive(false);
		purchaseButtonObject.SetActive(true);
	}

	private void OnHideCartView()
	{
		// カートボタンに戻す
		var isEmpty = totalPrice <= 0;
		cartButtonObject.SetActive(!isEmpty);
		cartButtonNoneObject.SetActive(isEmpty);
		purchaseButtonObject.SetActive(false);
	}

	// ボタン
	public void OnClickResetButton()
	{
		StartCoroutine(OnClickResetButtonInternal());
	}

	/// <summary>
	/// Confirming reloads the shop scene, whose Enter fetches the garden and goods again from the
	/// server.
	/// </summary>
	private IEnumerator OnClickResetButtonInternal()
	{
		var confirmModal = gameManager.modal.CreateConfirm();
		yield return confirmModal.OpenWithRawText(canvas.transform, "リセットしますか？");

		if (confirmModal.isOK)
		{
			gameManager.scene.ChangeScene(GameSceneName.Shop);
		}
	}

	public void OnClickCartButton()
	{
		cartView.Show();
	}

	public void OnClickPurchaseButton()
	{
		StartCoroutine(OnClickPurchaseButtonInternal());
	}

	/// <summary>
	/// There are three outcomes. An empty cart shows an alert. A total above the user's drops, for
	/// example 1500 against 1000, shows an alert and offers the area map. Otherwise a confirmation
	/// comes before cartView.Purchase, which the coroutine waits on.
	/// </summary>
	private IEnumerator OnClickPurchaseButtonInternal()
	{
		if (!cartView.hasElement)
		{
			var alertModal = gameManager.modal.CreateAlert();
			yield return alertModal.OpenWithRawText(canvas.transform, "カートに何も入っていません！");
		}
		else if (_totalPrice.value > gameManager.data.drop)
		{
			var alert = gameManager.modal.CreateAlert();
			yield return alert.OpenWithRawText(canvas.transform, "まほうの雫が足りません。\nパズルをクリアして魔法の雫をあつめよう！");
			var confirm = gameManager.modal.CreateConfirm();
			yield return confirm.OpenWithRawText(canvas.transform, "エリアマップへ移動しますか？");

			if (confirm.isOK)
			{
				gameManager.scene.ChangeScene(GameSceneName.AreaMap);
			}
		}
		else
		{
			var confirmModal = gameManager.modal.CreateConfirm();
			yield return confirmModal.OpenWithRawText(canvas.transform, "購入しますか？");

			// 購入する
			if (confirmModal.isOK)
			{
				yield return cartView.Purchase();
			}
		}
	}
}
