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
	public Reponse response;

	[Serializable]
	public class Reponse
	{
		public int user_id;
	}
}
