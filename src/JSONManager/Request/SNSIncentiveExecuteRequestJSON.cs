/*
 * Request body with an empty request block; the constructor only creates that object before the
 * call is sent.
 */
using UnityEngine;
using System;

/// <summary>
/// SNSインセンティブ受取
/// </summary>
[Serializable]
public class SNSIncentiveExecuteRequestJSON : IRequestJSON
{
	[Serializable]
	public class Request {
	}

	public Request request;

	public SNSIncentiveExecuteRequestJSON() : base()
	{
		request = new Request();
	}
}
