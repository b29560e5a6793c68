/*
 * Shows one map reward entry. Init stores the reward, loads its icon sprite, fills the name, count
 * and condition texts, and sets the receive button from whether the reward was already taken. The
 * receive button runs GetReward, which posts a receive request, applies the response to game data,
 * marks the node as received and reports the outcome in an alert under parentTop. Init must run
 * before OnGetBtn, because GetReward reads the fields Init sets.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MapPresentNode : MonoBehaviour {

	[SerializeField] private GameObject getBtn;
	[SerializeField] private GameObject getEndBtn;
	[SerializeField] private GameObject getOffBtn;
	[SerializeField] private Image thumbnailImg;
	[Header("LocalizingTextList")]
	[SerializeField] private Text getBtnText;
	[SerializeField] private Text getEndBtnText;
	[SerializeField] private Text condition;
	[SerializeField] private Text itemNameText;
	[SerializeField] private Text itemCountText;

	private GameManager gameManager;

	Transform parentTop;

	// 表示用データ
	MapRewardListResponseJSON.Reward rewardData;

	/// <summary>
	/// Coroutine that the caller must run to completion, so the thumbnail is loaded before the
	/// texts and button state are set. When isCleared is false, the receive button is swapped for
	/// the off button.
	/// </summary>
	public IEnumerator Init (bool isCleared, MapRewardListResponseJSON.Reward rewardData ,Transform parentTop, GameManager gameManager) {
		this.gameManager = gameManager;
		this.parentTop = parentTop;
		this.rewardData = rewardData;

		if (!isCleared) {
			getBtn.SetActive (false);
			getOffBtn.SetActive (true);
		}

        yield return SetThumbnail(rewardData.goods_type_id);
	    SetItemText(rewardData.goods_type_id, rewardData.give_count);	

        // A received value of 0 means the reward has not been taken yet: the button stays
        // clickable and the taken marker stays hidden. Any other value disables the click and
        // shows the marker.
        if (rewardData.received == 0) {
			SetGetBtn (true);
		} else {
			SetGetBtn (false);
		}				

		gameManager.text.SetRawText (condition, "星".ChangeColor ("#ff0156")+ "が" + (rewardData.requisite_total_of_clear_grade.ToString () + "個").ChangeColor ("#ff0156") + "必要だよ", 24);
		gameManager.text.SetRawText (getBtnText, "受け取る", 24);
		gameManager.text.SetRawText (getEndBtnText, "受け取り済み", 20);
	}

    private IEnumerator SetThumbnail(int goodsTypeId) {
        var loader = gameManager.assetBundle.Icon (GameUtil.GetIconName(rewardData.goods_type_id, rewardData.goods_id));
        yield return loader.Load ();
        thumbnailImg.sprite = loader.asset;
    }

	private void SetGetBtn(bool isEnabled) {
		getBtn.GetComponent<Button> ().enabled = isEnabled;
		getEndBtn.SetActive (!isEnabled);
	}

	private void SetItemText(int goodsTypeId ,int count) {
		gameManager.text.SetRawText (itemNameText, gameManager.text.GetText(GameTextKey.GetNameKey(rewardData.goods_type_id, rewardData.goods_id)), 24);
		itemCountText.text = "x" + count.ToString ();
	}

	public void OnGetBtn() {
		StartCoroutine (GetReward());
	}

	private IEnumerator GetReward() {
		LoadingModal loading = gameManager.modal.CreateLoading ();
		loading.Open (parentTop);
		string _status = string.Empty;

		// Goods type 1 is capped. With five or more hearts in game data, no request is sent and
		// only a notice is shown, so the button stays enabled for a later try.
		if (rewardData.goods_type_id == 1) {
			if (gameManager.data.heart >= 5) {
				_status = "ハートがいっぱいで受け取れないよ。";
			} else {
				var _receiveRequest = gameManager.api.Post (new MapRewardReceiveRequestJSON(rewardData.id));
				yield return _receiveRequest.Send ();
				gameManager.data.Apply (_receiveRequest.result);

				_status = "<color=#ff0156>" + gameManager.text.GetText(GameTextKey.GetNameKey(rewardData.goods_type_id, rewardData.goods_id)) + "x" + rewardData.give_count.ToString () + "個</color>\nをもらいました！";
				SetGetBtn (false);
			}
		} else {
			var _receiveRequest = gameManager.api.Post (new MapRewardReceiveRequestJSON(rewardData.id));
			yield return _receiveRequest.Send ();
			gameManager.data.Apply (_receiveRequest.result);

			_status = "<color=#ff0156>" + gameManager.text.GetText(GameTextKey.GetNameKey(rewardData.goods_type_id, rewardData.goods_id)) + "x" + rewardData.give_count.ToString () + "個</color>\nをもらいました！";
			SetGetBtn (false);
		}

		loading.Close ();
		AlertModal modal = gameManager.modal.CreateAlert ();
		yield return modal.OpenWithRawText (parentTop, _status);
	}
}
