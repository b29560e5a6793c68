/*
 * Holds a version fetch reply. It has published and review version strings with build numbers, a
 * force update flag, store URL, contact address, SNS and language settings, campaign goods fields,
 * continue and life recovery prices, incentive item fields and a heart send interval, all as plain
 * values.
 */
using System;

[Serializable]
public class VersionGetResponseJSON : IResponseJSON
{
    public Response response;

    [Serializable]
    public class Response
    {
        public string publish_version;
        public int publish_build_number;
        public string review_version;
        public int review_build_number;
        public int force_update;
        public string store_url;
        public string contact_mail_address;
        public int connected_sns;
        public string language;
        public int campaign_give_count;
        public int campaign_goods_id;
        public int campaign_goods_type_id;
        public int campaign_receive_flag;
        public int continue_price;
        public int life_recovery_price;
        public int cadge_incentive_item_kind;
        public int cadge_incentive_item_id;
        public int cadge_incentive_item_number;
        public int send_heart_interval;
    }
}
