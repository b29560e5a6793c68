/*
 * Builds an unfollow request that reuses the follow_user_id field name to carry the user id to
 * unfollow.
 */
using System;

[Serializable]
public class UserUnfollowRequestJSON : IRequestJSON
{
    public Request request;

    [Serializable]
    public class Request
    {
        public int follow_user_id;
    }

    public UserUnfollowRequestJSON(int userId)
    {
        request = new Request
        {
            follow_user_id = userId
        };
    }
}
