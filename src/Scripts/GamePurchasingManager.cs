/*
 * Works through saved purchase receipts oldest first, posting each one to the Google Play or App
 * Store verify endpoint depending on the platform. It stops at the first failure and leaves that
 * receipt and the ones after it for a later call to Process.
 */
using System.Collections;
using UnityEngine;

/*
 * 課金マネージャー
 * サーバーで検証が済んでいない購入を送る
 */
public class GamePurchasingManager : MonoBehaviour
{
	GameManager gameManager;

	public void Init(GameManager gameManager)
	{
		this.gameManager = gameManager;
	}

	public IEnumerator Process()
	{
		UnprocessedReceiptList list = gameManager.saveData.unprocessedReceiptList;

		while (list.transactions.Count > 0)
		{
			UnprocessedReceiptList.Transaction transaction = list.transactions[0];
			bool isError;

			if (Application.platform == RuntimePlatform.Android)
			{
				var request = gameManager.api.Post(new VerifyGooglePlayRequestJSON(transaction.productId, transaction.price, transaction.transactionID, transaction.receipt, string.Empty));
				yield return request.Send();
				// Besides transport errors, any status above 1 counts as a failure, so statuses 0
				// and 1 let the receipt be removed.
				isError = request.isError || request.result.status > 1;
			}
			else
			{
				var request = gameManager.api.Post(new VerifyAppstoreRequestJSON(transaction.productId, transaction.price, transaction.transactionID, transaction.receipt));
				yield return request.Send();
				isError = request.isError || request.result.status > 1;
			}

			if (isError)
			{
				yield break;
			}

			gameManager.analytics.TrackPurchasingEvent(transaction);
			list.transactions.RemoveAt(0);
			// Written back after each success, so receipts already verified are out of the saved
			// list if a later one fails.
			gameManager.saveData.unprocessedReceiptList = list;
		}
	}
}
