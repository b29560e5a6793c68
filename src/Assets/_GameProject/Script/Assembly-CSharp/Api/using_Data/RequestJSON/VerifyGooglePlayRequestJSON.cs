/*
 * Builds a Google Play purchase verification request from the product id, price, order id,
 * purchase data and signature.
 */
using System;
using UnityEngine;

[Serializable]
public class VerifyGooglePlayRequestJSON : IRequestJSON
{
    public Request request;

    public OptionList options;

    [Serializable]
    public class Request
    {
        public int item_id;
        public string product_id;
        public int amount;
        public string order_id;
        public string client_ip;
        public string purchase_data;
        public string data_signature;
    }

    [Serializable]
    public class OptionList
    {
        public bool with_admin_user;
        public bool with_sns_account;
    }

    public VerifyGooglePlayRequestJSON(string productId, int price, string orderId, string purchaseData, string dataSignature)
    {
        // item_id is fixed at 1, the price goes into amount, and client_ip comes from
        // Network.player.ipAddress at construction time. options is not assigned in this
        // constructor.
        request = new Request
        {
            item_id = 1,
            product_id = productId,
            amount = price,
            order_id = orderId,
            client_ip = Network.player.ipAddress,
            purchase_data = purchaseData,
            data_signature = dataSignature,
        };
    }
}
