/*
 * Builds a quest result report. The stageId argument becomes quest_id and isComplete becomes
 * play_result, together with the score and event id, all as plain integers.
 */
using System;

[Serializable]
public class UserQuestPlayResultRequestJSON : IRequestJSON
{
    public Request request;

    [Serializable]
    public class Request
    {
        public int quest_id;
        public int play_result;
        public int score;
        public int event_id;
    }

    public UserQuestPlayResultRequestJSON(int stageId, int isComplete, int score, int event_id)
    {
        request = new Request {
            quest_id = stageId, 
            play_result = isComplete, 
            score = score,
            event_id = event_id
        };
    }
}
