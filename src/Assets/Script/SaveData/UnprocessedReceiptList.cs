/*
 * Holds unverified purchases as one serializable list, so GameSaveData can store the whole list as
 * a single JSON string. Add appends one record and does not check for a transaction id already in
 * the list.
 */
using System;
using System.Collections.Generic;

/*
 * サーバーでの検証が済んでいない購入の一覧
 */
[Serializable]
public class UnprocessedReceiptList
{
	public List<Transaction> transactions = new List<Transaction>();

	[Serializable]
	public class Transaction
	{
		public string productId;
		public string localizedPriceString;
		public string currencyCode;
		public string transactionID;
		public string receipt;
		public int price;
	}

	/// <summary>
	/// The isoCurrencyCode argument is stored in currencyCode.
	/// </summary>
	public void Add(string productId, string localizedPriceString, string isoCurrencyCode, string transactionID, string receipt, int price)
	{
		transactions.Add(new Transaction
		{
			productId = productId,
			localizedPriceString = localizedPriceString,
			currencyCode = isoCurrencyCode,
			transactionID = transactionID,
			receipt = receipt,
			price = price,
		});
	}
}
