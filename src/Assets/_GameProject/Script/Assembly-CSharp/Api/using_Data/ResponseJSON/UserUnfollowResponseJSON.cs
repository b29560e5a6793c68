/*
 * Holds an unfollow reply with an empty body.
 */
using System;

[Serializable]
public class UserUnfollowResponseJSON : IResponseJSON
{
    public Response response;

    [Serializable]
    public class Response
    {
    }
}
