/*
 * Builds a version fetch request with an empty body.
 */
using System;

[Serializable]
public class VersionGetRequestJSON : IRequestJSON
{
    public Request request;

    [Serializable]
    public class Request
    {
    }

    public VersionGetRequestJSON()
    {
        request = new Request();
    }
}
