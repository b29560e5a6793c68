/*
 * Confirmation shown before a draw. Open fills in the title, the current balance, the balance
 * after paying and a description of the cost and draw count, then shows the modal and waits until
 * it is closed. OK hides the modal and, after 0.25 seconds, asks GachaScene to start the movie
 * phase with the stored gacha id; Cancel only hides it.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class GachaPriceCheckModal : IModal
{
	const int LIMIT_DISPLAY_PRICE = 999;
	
	[SerializeField] Text titleText;
	[SerializeField] Text beforeCountText;
	[SerializeField] Text afterCountText;
	[SerializeField] Text descriptionText;
	[SerializeField] Text okButtonText;
	[SerializeField] Text cancelButtonText;
	
	GachaScene scene;
	int id;

	public IEnumerator Open(Transform parent, GameManager gameManager, int count, int execute_count, bool is_free, int id, int type, GachaScene scene)
	{
		this.id = id;
		this.scene = scene;
		
		// A free draw costs 0, so the before and after counts match.
		if (is_free)
		{
			count = 0;
		}
		
		LoadingModal loading = gameManager.modal.CreateLoading ();
		loading.Open (parent, false);
		
		// Type 3 reads the stone balance and every other type reads the drop balance, the same
		// choice GachaTopPhase.OnClickGacha makes.
		var usePriceData = type == 3 ? gameManager.data.stone : gameManager.data.drop;
		var desc = new StringBuilder()
			.Append(gameManager.text.GetText(GameTextKey.GetNameKey(type, 1)))
			.Append("を")
			.Append((count.ToString() + "個").ChangeColor("#ff0156"))
			.Append("使用して\n")
			.Append((execute_count.ToString() + "回ガチャ").ChangeColor("#ff0156"))
			.Append("を1回引けます")
			.ToString();

		gameManager.text.SetRawText(titleText, "ガチャを引きますか？", 36, false);

		gameManager.text.SetRawText(beforeCountText, GetFormattedPrice(usePriceData), 32, false);
		gameManager.text.SetRawText(afterCountText, GetFormattedPrice(usePriceData - count), 32, false);
		gameManager.text.SetRawText(descriptionText, desc, 24, false);
		gameManager.text.SetRawText(cancelButtonText, "キャンセル", 32);
		
		loading.Close ();

		this.transform.SetParent (parent, false);
		yield return Show ();
		yield return new WaitWhile (() => isOpening);
	}

	private string GetFormattedPrice(int price) {
		// Values at or above the limit are shown as +999 in a highlight colour: 1500 shows "+999",
		// while 998 shows "998".
		if (price >= LIMIT_DISPLAY_PRICE) {
			return ("+" + LIMIT_DISPLAY_PRICE.ToString ()).ChangeColor ("#f9ff56");
		}
      
		return price.ToString ();
	}
	
	public void OnClickOkButton()
	{
		StartCoroutine (OnClickOkButtonInternal ());
	}
	
	IEnumerator OnClickOkButtonInternal ()
	{
		StartCoroutine(Hide());
		yield return new WaitForSeconds (0.25f);
		scene.GotoMoviePhase (id);
	}
	
	public void OnClickCancelButton()
	{
		StartCoroutine (Hide ());
	}
}
