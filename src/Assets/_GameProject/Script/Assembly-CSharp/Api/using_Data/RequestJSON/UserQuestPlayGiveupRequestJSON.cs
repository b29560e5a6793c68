/*
 * Builds a quest give-up request that holds only the quest id.
 */
using System;

[Serializable]
public class UserQuestPlayGiveupRequestJSON : IRequestJSON
{
    public Request request;

    [Serializable]
    public class Request
    {
        public int quest_id;
    }

    public UserQuestPlayGiveupRequestJSON(int id)
    {
        request = new Request
        {
            quest_id = id
        };
    }
}
