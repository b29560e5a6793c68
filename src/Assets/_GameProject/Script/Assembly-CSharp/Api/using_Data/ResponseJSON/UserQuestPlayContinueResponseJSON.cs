/*
 * Holds a quest continue reply: a stone count, an array of continue costs and an array of rewards,
 * each keyed by goods id and type.
 */
using System;

[Serializable]
public class UserQuestPlayContinueResponseJSON : IResponseJSON
{
    public Response response;

    [Serializable]
    public class Response
    {
        public int stone;
        public ContinueCost[] continue_cost;
        public Reward[] rewards;
    }

    [Serializable]
    public class ContinueCost
    {
        public int goods_id;
        public int goods_type_id;
        public int cost_count;
    }

    [Serializable]
    public class Reward
    {
        public int goods_id;
        public int goods_type_id;
        public int give_count;
    }
}
