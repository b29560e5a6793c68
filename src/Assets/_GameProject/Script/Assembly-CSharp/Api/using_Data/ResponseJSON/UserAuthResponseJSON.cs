/*
 * Holds an authentication reply: user profile, counters, language and review flag, with nested
 * admin-user, SNS type, life, review incentive and head stage blocks. Every nested class is a
 * plain field container, and only HeadStage has logic.
 */
using System;

[Serializable]
public class UserAuthResponseJSON : IResponseJSON
{
    public Response response;

    [Serializable]
    public class Response
    {
        /// <summary>
        /// user_id is a string in this reply, while the create, edit and fetch replies use an int.
        /// </summary>
        public string user_id;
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
        public HeadStage head_of_stage;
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

    [Serializable]
    public class HeadStage
    {
        public int id;
        public int quest_id;
        public int tutorial_id;
        public string title;
        public string description;
        public int play_cost;
        public int continue_flag;
        public int continue_cost;

        /// <summary>
        /// Returns true only when every field still equals the default of a new HeadStage. This
        /// separates an empty stage block from real data. A title of "" is not null, so it makes
        /// the result false.
        /// </summary>
        public bool IsDefault()
        {
            return id == 0
                   && quest_id == 0
                   && tutorial_id == 0
                   && title == null
                   && description == null
                   && play_cost == 0
                   && continue_flag == 0
                   && continue_cost == 0;
        }
    }
}
