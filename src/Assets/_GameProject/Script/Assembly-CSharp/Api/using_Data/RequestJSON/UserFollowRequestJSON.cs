/*
 * Builds a follow request that holds only the user id to follow.
 */
using System;

[Serializable]
public class UserFollowRequestJSON : IRequestJSON
{
    public Request request;

    [Serializable]
    public class Request
    {
        public int follow_user_id;
    }

    public UserFollowRequestJSON(int userId)
    {
        request = new Request
        {
            follow_user_id = userId
        };
    }
}
