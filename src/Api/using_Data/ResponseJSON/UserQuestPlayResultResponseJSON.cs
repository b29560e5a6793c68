/*
 * Holds a quest play result reply: a clear grade plus an array of rewards, each giving a count for
 * one goods id and goods type.
 */
using System;

[Serializable]
public class UserQuestPlayResultResponseJSON : IResponseJSON
{
    public Response response;

    [Serializable]
    public class Response
    {
        public int clear_grade;
        public Reward[] reward;
    }

    [Serializable]
    public class Reward
    {
        public int goods_id;
        public int give_count;
        public int goods_type_id;
    }
}
