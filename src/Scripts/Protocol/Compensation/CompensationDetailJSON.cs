/*
 * Bodies for the compensation detail call. The request wraps one id as compensation_id, and the
 * response returns that entry's title, description and receive_flag.
 */
using System;

[Serializable]
public class CompensationDetailRequestJSON : IRequestJSON
{
	public Request request;
	public CompensationDetailRequestJSON( int id ){ request = new Request () { compensation_id = id }; }

	[Serializable]
	public class Request
	{
        public int compensation_id;
	}
}

[Serializable]
public class CompensationDetailResponseJSON : IResponseJSON
{
	public Response response;

    [Serializable]
    public class Response
    {
        public int id;
        public string title;
        public string description;
        public bool receive_flag;
    }
}
