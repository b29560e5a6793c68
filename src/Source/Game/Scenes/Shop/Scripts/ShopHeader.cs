/*
 * Runs the shop header: it shows the user's drop count, swaps the trial label for the cart title
 * while the cart view is open, and handles the back button. isShowingCartView, kept up by the cart
 * view's events, decides whether back closes the cart or leaves the shop. Leaving asks for
 * confirmation first when the footer's total is above zero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// ショップ画面のヘッダー
public class ShopHeader : MonoBehaviour
{
	// Inspector
	[SerializeField] private Text		coinCounter = null;
	[SerializeField] private GameObject	trialObject = null;
	[SerializeField] private GameObject	cartTitleObject = null;
	[Header("Localization")]
	[SerializeField] private Text		backButtonText = null;
	[SerializeField] private Text		titleLabel = null;
	[SerializeField] private Text		trialText = null;
	[SerializeField] private Text		cartTitleText = null;

	// ローカル
	private GameManager gameManager;
	private CartView cartView;
	private	Canvas canvas;
	private ShopFooter footer;
	/// <summary>
	/// Set only by the cart events, so it starts false and back leaves the shop until the cart has
	/// been shown.
	/// </summary>
	private bool isShowingCartView;

	public void Init(GameManager gameManager, CartView cartView, Canvas canvas, ShopFooter footer)
	{
		this.gameManager = gameManager;
		this.cartView = cartView;
		this.canvas = canvas;
		this.footer = footer;

		// UI更新
		coinCounter.text = gameManager.data.drop.ToString("#,0");
		// Counts of 999999 or more are shown as a fixed coloured cap instead of the number.
		if (gameManager.data.drop >= 999999)
		{
			coinCounter.text = GameExtensions.ChangeColor("+999,999", "#f9ff56");
		}

		cartView.onShow.AddListener(OnShowCartView);
		cartView.onHide.AddListener(OnHideCartView);
	}

	public void Dispose()
	{
		cartView.onShow.RemoveListener(OnShowCartView);
		cartView.onHide.RemoveListener(OnHideCartView);
	}

	private void OnShowCartView()
	{
		isShowingCartView = true;
		trialObject.SetActive(false);
		cartTitleObject.SetActive(true);
	}

	private void OnHideCartView()
	{
		isShowingCartView = false;
		trialObject.SetActive(true);
		cartTitleObject.SetActive(false);
	}

	// ボタン
	private IEnumerator ChangeMyPageSceneAfterSeconds()
	{
		var loading = gameManager.modal.CreateLoading();
		loading.Open(canvas.transform, true);
		yield return new WaitForSeconds(0.25f);
		gameManager.scene.ChangeScene(GameSceneName.Mypage);
		loading.Close();
	}

	public void OnClickBackButton()
	{
		if (isShowingCartView)
		{
			cartView.Hide();
		}
		else
		{
			StartCoroutine(BackToMypage());
		}
	}

	private IEnumerator BackToMypage()
	{
		// ショップから出るのだから、何も購入せずメイン画面に帰る場合は警告を出す
		if (footer.totalPrice > 0)
		{
			var confirmModal = gameManager.modal.CreateConfirm();
			yield return confirmModal.OpenWithRawText(canvas.transform, "購入せずにショップから出ますか？");

			if (confirmModal.isOK)
			{
				// 一旦自分でシーントランジションを実施
				StartCoroutine(ChangeMyPageSceneAfterSeconds());
			}
		}
		else
		{
			// 一旦自分でシーントランジションを実施
			StartCoroutine(ChangeMyPageSceneAfterSeconds());
		}
	}
}
