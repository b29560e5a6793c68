/*
 * Builds a like request that holds only the id of the liked user.
 */
using System;

[Serializable]
public class UserLikeRequestJSON : IRequestJSON
{
    public Request request;

    [Serializable]
    public class Request
    {
        public int like_user_id;
    }

    public UserLikeRequestJSON (int likeUserId)
    {
        request = new Request
        {
            like_user_id = likeUserId
        };
    }
}
