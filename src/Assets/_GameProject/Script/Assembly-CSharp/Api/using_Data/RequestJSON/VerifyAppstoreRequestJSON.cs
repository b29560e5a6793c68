/*
 * Builds an App Store purchase verification request from the product id, price, transaction id and
 * receipt.
 */
using System;
using UnityEngine;

[Serializable]
public class VerifyAppstoreRequestJSON : IRequestJSON
{
    public Request request;

    public OptionList options;

    [Serializable]
    public class Request
    {
        public int item_id;
        public string product_id;
        public int single_price;
        public int amount_charged;
        public string transaction_id;
        public string client_ip;
        public string receipt;
    }

    [Serializable]
    public class OptionList
    {
        public bool with_admin_user;
        public bool with_sns_account;
    }

    public VerifyAppstoreRequestJSON (string productId, int price, string transactionId, string receipt)
    {
        // item_id is fixed at 1, and the single price and the charged amount both take the same
        // price. client_ip is read from Network.player.ipAddress when the request is built.
        // options is not assigned in this constructor.
        request = new Request
        {
            item_id = 1,
            product_id = productId,
            single_price = price,
            amount_charged = price,
            transaction_id = transactionId,
            client_ip = Network.player.ipAddress,
            receipt = receipt,
        };
    }
}
