// Stand-in for the rewarded-video ad service (UnityEngine.Advertisements): no ad is shown here. Each
// request is recorded and answered with `answer`, which is Failed (no reward) unless a test sets it.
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
		/// <summary>How every request ends; only a test sets it.</summary>
		public static ShowResult answer = ShowResult.Failed;
		public static readonly List<string> requests = new List<string>();

		public static void Show(string placementId, ShowOptions options)
		{
			requests.Add(placementId);
			Debug.Log("[Ads] " + placementId + ": " + answer);
			options?.resultCallback?.Invoke(answer);
		}
	}
}
