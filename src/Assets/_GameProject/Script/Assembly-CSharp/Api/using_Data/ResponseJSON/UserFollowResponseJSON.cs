/*
 * Holds a follow reply with an empty body.
 */
using System;

[Serializable]
public class UserFollowResponseJSON : IResponseJSON
{
    public Response response;

    [Serializable]
    public class Response
    {
    }
}
