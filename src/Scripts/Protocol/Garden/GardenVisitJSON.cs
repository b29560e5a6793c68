/*
 * Bodies for the garden visit call. An empty request object goes with the common fields, and the
 * reply carries one user_id.
 */
using System;

[Serializable]
public class GardenVisitRequestJSON : IRequestJSON
{
	public Request request;
	public GardenVisitRequestJSON(){ request = new Request ();}

	[Serializable]
	public class Request
	{

	}
}

[Serializable]
public class GardenVisitResponseJSON : IResponseJSON
{
	public Response response;

	[Serializable]
	public class Response
	{
		public int user_id;
	}
}
