/*
 * Builds a review status request with an empty body.
 */
using System;

[Serializable]
public class UserReviewStatusRequestJSON : IRequestJSON
{
    public Request request;

    [Serializable]
    public class Request
    {
    }

    public UserReviewStatusRequestJSON()
    {
        request = new Request();
    }
}
