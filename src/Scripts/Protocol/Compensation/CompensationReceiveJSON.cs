/*
 * Bodies for claiming a compensation. The request sends its id, and the response reports whether
 * it was received together with the user's updated stone, drop and life values.
 */
using System;

[Serializable]
public class CompensationReceiveRequestJSON : IRequestJSON
{
    public Request request;
    public CompensationReceiveRequestJSON(int id) { request = new Request() { compensation_id = id }; }

    [Serializable]
    public class Request
    {
        public int compensation_id;
    }
}

[Serializable]
public class CompensationReceiveResponseJSON : IResponseJSON
{
    public Response response;

    [Serializable]
    public class Response
    {
		public bool received;
		public User user;
    }

	[Serializable]
	public class User
	{ 
		public int stone;
		public int drop;
		public Life life; 
	}

	[Serializable]
	public class Life
	{ 
		/// <summary>
		/// Life state nested in the user block. JsonUtility leaves any field missing from the reply
		/// at 0.
		/// </summary>
		public int max_life;
		public int life;
		public int recovery_rest_time;
		public int recovery_time;
	}
}
