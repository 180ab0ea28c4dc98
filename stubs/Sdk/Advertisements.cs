// Stand-in for Unity Ads' rewarded video: a placement with an id is ready, and a show answers the
// result the host set (Finished unless changed).
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		/// <summary>Host: the result a show answers, and the placements shown.</summary>
		public static ShowResult result = ShowResult.Finished;
		public static readonly List<string> shown = new List<string>();

		public static bool IsReady(string placementId) { return !string.IsNullOrEmpty(placementId); }

		public static void Show(string placementId, ShowOptions options)
		{
			shown.Add(placementId);
			options?.resultCallback?.Invoke(result);
		}
	}
}
