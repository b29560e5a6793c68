/*
 * Builds a review execute request with an empty body.
 */
using System;

[Serializable]
public class UserReviewExecuteRequestJSON : IRequestJSON
{
    public Request request;

    [Serializable]
    public class Request
    {
    }

    public UserReviewExecuteRequestJSON()
    {
        request = new Request();
    }
}
