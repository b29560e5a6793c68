/*
 * Request body for the event ranking call. It sends an event id plus an offset and a limit for
 * paging through the ranking.
 */
using System;

[Serializable]
public class EventRankingRequestJSON : IRequestJSON
{
	public Request request;
    public EventRankingRequestJSON(int eventId, int offset, int limit) { request = new Request() { event_id = eventId, offset = offset, limit = limit }; }

	[Serializable]
	public class Request
	{
        public int event_id;
        public int offset;
        public int limit;
	}
}
