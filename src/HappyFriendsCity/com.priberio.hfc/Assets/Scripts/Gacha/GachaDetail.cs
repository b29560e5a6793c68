/*
 * Shows the detail of one gacha result and runs its SNS share. SetGameManager must be called
 * before Init, which reads gameManager.text. The share coroutine fetches the share reward details
 * and opens the post modal. If the player confirms, it claims the reward and shares a screenshot
 * while the detail canvas and header are disabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GachaDetail : MonoBehaviour {
	[SerializeField] private Transform canvasTF;
	[SerializeField] private GameObject snsPostModalPrefab = null;
	[SerializeField] private CanvasGroup detailCanvas = null;
	[SerializeField] private CommonHeader header = null;
	[SerializeField] private GachaResultItem resultItem = null;
	[SerializeField] private Text itemName = null;
	[SerializeField] private UnityiOSScreenCapture screenCapture = null;

	private GameManager gameManager;

	public void Init(GachaScene.GachaItem item) {
		resultItem.Init(item, false,false);
		gameManager.text.SetText(itemName, item.name, 36, false);
	}

    public void SetGameManager(GameManager gameManager) {
        this.gameManager = gameManager;
    }

	private IEnumerator SnsShare() {
        LoadingModal loading = gameManager.modal.CreateLoading();
        loading.Open(canvasTF, false);
        // SNS
        GameAPIRequest<SNSIncentiveDetailResponseJSON> _snsRequest = gameManager.api.Post(new SNSIncentiveDetailRequestJSON());
        yield return _snsRequest.Send();
        SNSIncentiveDetailResponseJSON.Response response = _snsRequest.result.response;

        // SNS投稿モーダル
        SnsPostModal snsModal = Instantiate(snsPostModalPrefab).GetComponent<SnsPostModal>().Init(gameManager, _snsRequest.result.response);
        yield return snsModal.Open(canvasTF, 2);

        yield return new WaitForSeconds(0.25f);

        // The canvas stays locked and the header hidden until the alert is dismissed. Loading is
        // closed only after the post modal has closed.
        SetCanvasInteractivity(false);
        loading.Close();

        string alertText = string.Empty;
        // Nothing more happens when the post modal is declined. When it is confirmed, the reward
        // is claimed only while rest_count is above zero; otherwise the alert reports that none
        // are left.
        if (snsModal.isOK){
			if (response.rest_count > 0)
            {
				GameAPIRequest<SNSIncentiveExecuteResponseJSON> request = gameManager.api.Post(new SNSIncentiveExecuteRequestJSON());
				yield return request.Send();
				gameManager.data.Apply(request.result);

				alertText = gameManager.text.GetText(GameTextKey.GetNameKey(response.goods_type_id, response.goods_id)) + "x" + response.give_count + "\nをもらいました!";
				yield return gameManager.sns.TakeScreenShot();
				// The share text has %deco% replaced with the item name shown in itemName.
				gameManager.sns.Share(gameManager.text.GetText("SNS_TEXT_2").Replace("%deco%", itemName.text), null);
			}
			else
            {
				alertText = "残り回数がありません。";
			}
            AlertModal alert = gameManager.modal.CreateAlert();
            yield return alert.OpenWithRawText(canvasTF, alertText);
        }
		SetCanvasInteractivity(true);
        // Rebuilds the header, which was hidden above.
        header.Init(canvasTF, gameManager, null);
    }

	/// <summary>
	/// Waits 0.25 seconds before hiding the detail.
	/// </summary>
	IEnumerator HideAfterSeconds()
	{
		yield return new WaitForSeconds(0.25f);
		gameObject.SetActive(false);
	}

	private void SetCanvasInteractivity(bool isInteractable) {
		detailCanvas.interactable = isInteractable;
		header.gameObject.SetActive(isInteractable);
	}

	public void OnClickHide() {
		StartCoroutine(HideAfterSeconds());	
	}

	public void OnClickShare() {
		StartCoroutine(SnsShare());
	}
}
