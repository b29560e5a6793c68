/*
 * Holds a quest give-up reply with an empty body.
 */
using System;

[Serializable]
public class UserQuestPlayGiveupResponseJSON : IResponseJSON
{
    public Response response;

    [Serializable]
    public class Response
    {
    }
}
