// Stand-in for Fabric Crashlytics: records each call in Crashlytics.events; Crash() does not crash the process.
using System.Collections.Generic;

namespace Fabric.Crashlytics
{
	public static class Crashlytics
	{
		public static readonly List<string> events = new List<string>();

		public static void Crash() { events.Add("Crash"); }
	}
}
