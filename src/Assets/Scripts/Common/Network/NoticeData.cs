/*
 * Holds a notice banner string and a nested detail record of three strings for JsonUtility.
 */
using System;
using UnityEngine;

[Serializable]
public class NoticeData
{
	[Serializable]
	public class NoticeDetail
	{
		public string background;
		public string content;
		public string url;
	}
	
	public string banner;
	public NoticeDetail detail;
}
