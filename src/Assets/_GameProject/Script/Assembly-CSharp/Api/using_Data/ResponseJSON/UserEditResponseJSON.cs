/*
 * Holds a user edit reply with profile, counters and language, plus admin-user and SNS type
 * blocks. It has no review flag, life or incentive fields.
 */
using System;

[Serializable]
public class UserEditResponseJSON : IResponseJSON
{
    public Response response;

    [Serializable]
    public class Response
    {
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
        public AdminUser admin_user;
        public SNSAccount sns_account;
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
}
