/*
 * Top page of the gacha scene. Show fetches the gacha list and a notice list, groups gachas by
 * display_type and builds one GachaContent node per type in descending order, then scrolls to the
 * node matching pickupType. OnClickGacha opens the price check modal when the balance covers the
 * price or the draw is free, and otherwise offers the stone shop. The back button changes to My
 * Page after a 0.25-second loading delay.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GachaTopPhase : MonoBehaviour
{
	[SerializeField] Image background;
	[SerializeField] GameObject gachaNodePrefab;
	[SerializeField] GameObject gachaPriceCheckModalPrefab;
	[SerializeField] GameObject stoneShopModalPrefab;
	[Header("Prefab")]
	[SerializeField] Canvas canvas;
	[SerializeField] ScrollRect scrollRect;

	GachaScene parent;
	GameManager gameManager;

	public void Init(GachaScene parent, GameManager gameManager)
	{
		this.parent = parent;
		this.gameManager = gameManager;
	}

	/// <summary>
	/// トップページを表示
	/// </summary>
	/// <param name="pickupType"></param>
	/// <returns></returns>
	public IEnumerator Show(int pickupType)
	{
		background.gameObject.SetActive(true);
		gameObject.SetActive(true);
		
		// ガチャ情報を取得する
		var request = gameManager.api.Post (new GachaListRequestJSON ());
		yield return request.Send ();

		// ガチャ一覧取得
		var response = request.result.response;
		// ガチャの種別でユニークにして降順に並び替えたコレクションを取得する
		var uniqueType = response
			.Select (element => element.display_type)
			.Distinct ()
			.OrderByDescending(x=>x)
			.ToArray ();

		NoticeListResponseJSON json = null;
		// androidの場合
		var androidRequest = gameManager.api.Post (new NoticeListRequestJSON ("android", 1, 0, 50));
		yield return androidRequest.Send ();
		json = androidRequest.result;
		
		GameObject pickupObj = null;

		foreach (var type in uniqueType) {
			var obj = Instantiate (gachaNodePrefab);
			// Each node receives only the gachas of its own type and finishes initialising before
			// the next node is created.
			yield return StartCoroutine (obj.GetComponent<GachaContent>().Init (
				type,
				response
					.Where (element => element.display_type == type)
					.ToArray (),
                json,
				gameManager,
				this,
				canvas.transform
			));
			obj.transform.SetParent (scrollRect.content);
			obj.transform.localScale = Vector3.one;

			// Types are distinct, so at most one node matches pickupType.
			if (type == pickupType) {
				pickupObj = obj;
			}
		}

		// pickupTypeが指定されていたらスクロールを移動
		if (pickupObj != null) {
			// LayoutGroupの再構築を待つため、1フレーム待機
			yield return null;

			// Moves the content so that the chosen node sits near the top of the view, offset by
			// 200 units; the node's position is read after the one-frame wait above.
			scrollRect.content.GetComponent<RectTransform> ().anchoredPosition =
				new Vector2 (
					0,
					-(pickupObj.GetComponent<RectTransform> ().anchoredPosition.y + 200f)
				);
		}

		// Restores the BGM volume that the movie phase lowered.
		gameManager.audio.SetBGMVolume(0f);
	}

	IEnumerator ChangeSceneAfterSeconds()
	{
		LoadingModal loading = gameManager.modal.CreateLoading ();
		loading.Open(canvas.transform, true);
		yield return new WaitForSeconds (0.25f);
		gameManager.scene.ChangeScene (GameSceneName.Mypage);
		loading.Close ();
	}

	/// <summary>
	/// トップページの表示を終了
	/// </summary>
	public void Hide()
	{
		background.gameObject.SetActive(false);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// ガチャボタン押下イベント
	/// </summary>
	/// <param name="id"></param>
	/// <param name="price"></param>
	/// <param name="price_type"></param>
	/// <param name="execute_count"></param>
	/// <param name="is_free"></param>
	public void OnClickGacha(int id, int price, int price_type, int execute_count, bool is_free)
	{
		int useData = price_type == 3 ? gameManager.data.stone : gameManager.data.drop;

		// 消費アイテムが足りていれば
		if (useData >= price || is_free)
		{
			StartCoroutine (OnClickGachaButtonInternal (id, price, price_type, execute_count, is_free));
			// 足りていなければ
		} else {
			StartCoroutine (OnClickGachaButtonNotLottery (price_type));
		}
	}
	IEnumerator OnClickGachaButtonNotLottery(int price_type)
	{
		// アイテム不足時のダイアログ

		ConfirmModalContainer confirm = gameManager.modal.CreateConfirm ();
		yield return confirm.OpenWithRawText(canvas.transform, gameManager.text.GetText(GameTextKey.GetNameKey(price_type, 1)) + "が足りません！\nショップを開きますか？");

		// The shop opens only when the player confirms.
		if (confirm.isOK)
		{
			yield return Instantiate (stoneShopModalPrefab).GetComponent<StoneShopModal>().Open(canvas.transform, gameManager);
		}
	}
	IEnumerator OnClickGachaButtonInternal(int id, int price, int price_type, int execute_count, bool is_free)
	{
		// ガチャ消費アイテム確認ダイアログ
		yield return Instantiate (gachaPriceCheckModalPrefab).GetComponent<GachaPriceCheckModal>().Open (
			canvas.transform,
			gameManager,
			price,
			execute_count,
			is_free,
			id,
      		price_type,
			parent
		);
	}

	public void OnClickBackButton()
	{
		StartCoroutine (ChangeSceneAfterSeconds());
	}
}
