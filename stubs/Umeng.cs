// Stand-in for the Umeng analytics SDK (namespace Umeng): nothing is sent anywhere; each event is
// kept in Analytics.events with its fields, and logged.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Umeng
{
	public class Analytics
	{
		public static readonly List<(string name, Dictionary<string, string> fields)> events = new List<(string, Dictionary<string, string>)>();

		protected static void Record(string name, Dictionary<string, string> fields)
		{
			events.Add((name, fields));
			Debug.Log("[Umeng] " + name + (fields.Count > 0 ? " " + string.Join(", ", fields.Select(f => f.Key + "=" + f.Value)) : ""));
		}

		public static void Event(string eventId) => Record(eventId, new Dictionary<string, string>());
		public static void Event(string eventId, Dictionary<string, string> attributes) => Record(eventId, new Dictionary<string, string>(attributes));
		public static void onPause() => Record("onPause", new Dictionary<string, string>());
		public static void onResume() => Record("onResume", new Dictionary<string, string>());
		public static void onKillProcess() => Record("onKillProcess", new Dictionary<string, string>());
	}

	public class GA : Analytics
	{
		public enum PaySource { AppStore = 1 }

		public static void Pay(double cash, PaySource source, string item, int amount, double price) =>
			Record("Pay", new Dictionary<string, string> { ["cash"] = cash.ToString(), ["source"] = source.ToString(), ["item"] = item, ["amount"] = amount.ToString(), ["price"] = price.ToString() });
	}
}
