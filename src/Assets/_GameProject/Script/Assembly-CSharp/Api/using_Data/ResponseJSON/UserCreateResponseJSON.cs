/*
 * Holds a user creation reply with profile, counters, language and review flag, plus admin-user,
 * SNS type, life and review incentive blocks. This reply has no head stage block.
 */
using System;

[Serializable]
public class UserCreateResponseJSON : IResponseJSON
{
    public Response response;

    [Serializable]
    public class Response
    {
        /// <summary>
        /// user_id is an int here, while the authentication reply uses a string.
        /// </summary>
        public int user_id;
        public string name;
        public string profile;
        public int sns_account_id;
        public int device_type;
        public string os_version;
        public int stone;
        public int drop;
        public int current_area_id;
        public int current_stage_id;
        public int number_of_follow;
        public int number_of_follower;
        public string language;
        public int review_flag;
        public AdminUser admin_user;
        public SNSAccount sns_account;
        public LifeStatus life;
        public ReviewIncentive incentive;
    }

    [Serializable]
    public class AdminUser
    {
        public int id;
        public int social_id;
        public string contact_id;
    }

    [Serializable]
    public class SNSAccount
    {
        public int sns_type;
    }

    [Serializable]
    public class LifeStatus
    {
        public int max_life;
        public int life;
        public int recovery_rest_time;
        public int recovery_time;
    }

    [Serializable]
    public class ReviewIncentive
    {
        public int goods_id;
        public int goods_type_id;
        public int give_count;
    }
}
