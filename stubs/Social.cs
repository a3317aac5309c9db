// Stand-in for Unity's Social API and the Play Games platform: a local player signs in while the
// network is on, and reported scores are kept in memory per leaderboard.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IScore
	{
		string userID { get; }
		string formattedValue { get; }
		DateTime date { get; }
	}

	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void LoadScores(string leaderboardID, Action<IScore[]> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active = new GooglePlayGames.PlayGamesPlatform();
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void LoadScores(string leaderboardID, Action<IScore[]> callback) { Active.LoadScores(leaderboardID, callback); }
	}
}

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}

namespace GooglePlayGames
{
	using UnityEngine;
	using GooglePlayGames.BasicApi;

	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		class Score : IScore
		{
			public string userID { get; set; }
			public string formattedValue { get; set; }
			public DateTime date { get; set; }
		}

		static PlayGamesPlatform instance = new PlayGamesPlatform();
		public static bool DebugLogEnabled;
		readonly Dictionary<string, List<Score>> boards = new Dictionary<string, List<Score>>();
		bool signedIn;

		public static PlayGamesPlatform Instance { get { return instance; } }
		public static void InitializeInstance(PlayGamesClientConfiguration configuration) {}
		public static PlayGamesPlatform Activate() { Social.Active = instance; return instance; }

		public ILocalUser localUser { get { return this; } }
		public void Authenticate(Action<bool> callback)
		{
			signedIn = Application.internetReachability != NetworkReachability.NotReachable;
			callback(signedIn);
		}
		public void SignOut() { signedIn = false; }
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (signedIn)
			{
				if (!boards.ContainsKey(board)) boards[board] = new List<Score>();
				boards[board].Add(new Score { userID = SystemInfo.deviceName, formattedValue = score.ToString(), date = DateTime.Now });
			}
			callback(signedIn);
		}
		public void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			callback(boards.TryGetValue(leaderboardID, out var scores) ? scores.OrderByDescending(s => long.Parse(s.formattedValue)).ToArray() : new IScore[0]);
		}
		public void ShowLeaderboardUI(string leaderboardID)
		{
			LoadScores(leaderboardID, scores => Console.WriteLine("leaderboard " + leaderboardID + ": " + string.Join(", ", scores.Select(s => s.userID + " " + s.formattedValue))));
		}
	}
}
