/*
 * Bodies for the event detail call. The request sends only the common fields and an empty request
 * object. The response holds a list of events, each tying an id to a quest id, with publish and
 * run windows kept as strings. A static Debug method builds a response from fixed JSON without any
 * network call.
 */
using System;
using UnityEngine;

[Serializable]
public class EventDetailRequestJSON : IRequestJSON
{
	public Request request;
	public EventDetailRequestJSON(){ request = new Request (); }

	[Serializable]
	public class Request
	{
        
	}
}

[Serializable]
public class EventDetailResponseJSON : IResponseJSON
{
	public Response response;
    /// <summary>
    /// Parses an embedded literal of three events through JsonUtility, the same path a server reply
    /// takes. Status, message and sec are absent from the literal, so status stays 0, the value
    /// treated as success. Two of the events share quest_id 3.
    /// </summary>
    public static EventDetailResponseJSON Debug()
    {
        return JsonUtility.FromJson<EventDetailResponseJSON>( @"
			{
				""response"" : {
					 ""event_list"" : [
            			{
                			""id"" : 1,
                			""quest_id"" : 3,
               				""publish_start_at"" : ""2017-12-15 12:00:00"",
                			""publish_end_at"" : ""2018-12-21 11:59:59"",
                			""start_at"" : ""2017-12-20 00:00:00"",
                			""end_at"" : ""2017-12-21 23:59:59""
            			},
						{
                			""id"" : 2,
                			""quest_id"" : 4,
               				""publish_start_at"" : ""2017-12-20 12:00:00"",
                			""publish_end_at"" : ""2018-01-01 11:59:59"",
                			""start_at"" : ""2017-12-26 00:00:00"",
                			""end_at"" : ""2017-12-31 23:59:59""
            			},
						{
                			""id"" : 3,
                			""quest_id"" : 3,
               				""publish_start_at"" : ""2017-12-21 12:00:00"",
                			""publish_end_at"" : ""2018-12-23 11:59:59"",
                			""start_at"" : ""2017-12-22 00:00:00"",
                			""end_at"" : ""2017-12-22 23:59:59""
            			}
        			]
				}
			}
		" );
    }

	[Serializable]
	public class Response
	{
        public Event[] event_list;
	}

    [Serializable]
	public class Event
	{
        public int id;
        public int quest_id;
        /// <summary>
        /// Times stay unparsed strings in year-month-day hour:minute:second form.
        /// </summary>
        public string publish_start_at;
        public string publish_end_at;
        public string start_at;
        public string end_at;
    }
}
