/*
 * Holds a like reply with an empty body.
 */
using System;

[Serializable]
public class UserLikeResponseJSON : IResponseJSON
{
    public Response response;

    [Serializable]
    public class Response
    {
    }
}
