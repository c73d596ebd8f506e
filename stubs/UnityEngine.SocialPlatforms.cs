// Stand-in for Game Center sign-in and scores (UnityEngine.Social, UnityEngine.SocialPlatforms,
// UnityEngine.SocialPlatforms.GameCenter). Nobody signs in here: Authenticate answers no unless a
// test's own call sets signInAnswer; reported scores and shown leaderboards are recorded.
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope { Today, Week, AllTime }

	public class LocalUser
	{
		/// <summary>What Authenticate answers; only a test sets it.</summary>
		public static bool signInAnswer;
		public bool authenticated { get; private set; }
		public string userName => authenticated ? "player" : "";
		public string id => authenticated ? "1" : "";
		public bool underage => false;

		public void Authenticate(Action<bool> callback)
		{
			authenticated = signInAnswer;
			callback(authenticated);
		}
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public static class GameCenterPlatform
	{
		public static readonly List<string> shownLeaderboards = new List<string>();
		public static void ShowLeaderboardUI(string leaderboardID, TimeScope timeScope) => shownLeaderboards.Add(leaderboardID);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static readonly SocialPlatforms.LocalUser localUser = new SocialPlatforms.LocalUser();
		public static readonly List<(long score, string board)> reportedScores = new List<(long, string)>();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			reportedScores.Add((score, board));
			callback(true);
		}
	}
}
