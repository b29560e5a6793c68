/*
 * Request body whose request block has no fields; the constructor only creates that empty object.
 */
using UnityEngine;
using System;

/// <summary>
/// SNSインセンティブ詳細
/// </summary>
[Serializable]
public class SNSIncentiveDetailRequestJSON : IRequestJSON
{
	[Serializable]
	public class Request {
	}
	
	public Request request;
	
	public SNSIncentiveDetailRequestJSON() : base()
	{
		request = new Request();
	}
}
