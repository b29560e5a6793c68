/*
 * Reply describing the SNS incentive: the goods id, type and count given, plus rest_count, as read
 * from JSON.
 */
using UnityEngine;
using System;

/// <summary>
/// SNSインセンティブ詳細
/// </summary>
[Serializable]
public class SNSIncentiveDetailResponseJSON : IResponseJSON
{
	[Serializable]
	public class Response{
		public int goods_id;
		public int goods_type_id;
		public int give_count;
		public int rest_count;
	}
	
	public Response response;
}
