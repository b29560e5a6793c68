// Stand-in for the AppsFlyer Unity SDK: records each call in AppsFlyer.events and sends nothing.
using System.Collections.Generic;
using System.Linq;

public static class AppsFlyer
{
	public static readonly List<string> events = new List<string>();

	public static void setAppsFlyerKey(string key) { events.Add("setAppsFlyerKey(" + key + ")"); }

	public static void setAppID(string appleAppId) { events.Add("setAppID(" + appleAppId + ")"); }

	public static void loadConversionData(string callbackObject) { events.Add("loadConversionData(" + callbackObject + ")"); }

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		events.Add("trackRichEvent(" + eventName + string.Concat(eventValues.Select(p => ", " + p.Key + "=" + p.Value)) + ")");
	}
}

public static class AFInAppEvents
{
	public const string PURCHASE = "af_purchase";
	public const string CONTENT_ID = "af_content_id";
	public const string REVENUE = "af_revenue";
	public const string CURRENCY = "af_currency";
}
