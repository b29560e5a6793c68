/*
 * Builds a quest start request with the quest id and the caller's item id array, which is stored
 * as the same array reference.
 */
using System;

[Serializable]
public class UserQuestPlayRequestJSON : IRequestJSON
{
    public Request request;

    [Serializable]
    public class Request
    {
        public int quest_id;
        public int[] items;
    }

    public UserQuestPlayRequestJSON(int id, int[] item_list)
    {
        request = new Request
        {
            quest_id = id,
            items = item_list,
        };
    }
}
