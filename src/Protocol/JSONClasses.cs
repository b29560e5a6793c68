/*
 * Base types for every request and response body. Each request subclass inherits device, user,
 * timestamp and OS fields, which SetRequestBody fills just before the body is serialized. Each
 * response subclass inherits the status and message fields that error handling reads.
 */
using UnityEngine;

[System.Serializable] 
public abstract class IRequestJSON
{
	public string did;
	public int    user_id;
	public string datetime;
	public int    device_type;
	public string os_version;

	/// <summary>
	/// GameAPIRequest.CreateWebRequest calls this on every send, retries included, so each attempt
	/// carries a fresh timestamp and the manager's current ids.
	/// </summary>
	public void SetRequestBody( string deviceId, int userId )
	{
		this.did = deviceId;
		this.user_id = userId;
		this.datetime = GetDateTime ();
		this.device_type = GetDeviceType ();
		this.os_version = GetOSVersion ();
	}

	/// <summary>
	/// Uses local time as 14 zero-padded digits: year, month, day, hour, minute, second. A time of
	/// 9:05:03 makes the string end in 090503.
	/// </summary>
	private string GetDateTime()
	{
		var builder = new System.Text.StringBuilder ();
		System.DateTime dt = System.DateTime.Now;
		builder.Append (dt.Year.ToString ("0000"));
		builder.Append (dt.Month.ToString ("00"));
		builder.Append (dt.Day.ToString ("00"));
		builder.Append (dt.Hour.ToString ("00"));
		builder.Append (dt.Minute.ToString ("00"));
		builder.Append (dt.Second.ToString ("00"));
		return builder.ToString ();
	}

	private int GetDeviceType()
	{
		return 2;
	}

	private string GetOSVersion()
	{
		return SystemInfo.operatingSystem;
	}
}

[System.Serializable] 
public abstract class IResponseJSON
{
	public int status;
	public string message;
	public int sec;
}
