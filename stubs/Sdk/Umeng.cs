// Stand-in for the Umeng analytics SDK: each event is kept in Analytics.events (host) and logged.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Umeng
{
	public static class Analytics
	{
		/// <summary>Host: "id" or "id key=value key=value" for each event sent.</summary>
		public static readonly List<string> events = new List<string>();

		/// <summary>Host: the app key and channel of the last start, null before any.</summary>
		public static string appKey;
		public static string channelId;

		public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
		{
			Analytics.appKey = appKey;
			Analytics.channelId = channelId;
		}

		public static void Event(string eventId)
		{
			events.Add(eventId);
			Debug.Log("Analytics " + eventId);
		}

		public static void Event(string eventId, Dictionary<string, string> attributes)
		{
			Event(eventId + string.Concat(attributes.Select(kv => " " + kv.Key + "=" + kv.Value)));
		}
	}
}
