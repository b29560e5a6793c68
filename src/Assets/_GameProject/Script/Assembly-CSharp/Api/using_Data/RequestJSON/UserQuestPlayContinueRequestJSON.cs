/*
 * Builds a quest continue request holding the quest id and the continue count exactly as passed by
 * the caller.
 */
using System;

[Serializable]
public class UserQuestPlayContinueRequestJSON : IRequestJSON
{
    public Request request;

    [Serializable]
    public class Request
    {
        public int quest_id;

        public int continue_count;
    }

    public UserQuestPlayContinueRequestJSON(int id, int count)
    {
        request = new Request
        {
            quest_id = id,
            continue_count = count,
        };
    }
}
