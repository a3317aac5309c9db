// Stand-in for the Facebook SDK: one user, read from a small JSON settings file (id, first_name,
// last_name, email, friends), logs in while the network is on; the graph API answers "/me" with that user.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result);
	public enum HttpMethod { GET, POST }

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult
	{
		bool Cancelled { get; }
	}

	public interface IGraphResult : IResult {}

	class Result : ILoginResult, IGraphResult
	{
		public string Error { get; set; }
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }
	}

	public static class FB
	{
		/// <summary>The settings file of the user that logs in; no file means the user cancels.</summary>
		public static string userFile = "fb-user.json";
		public static bool IsInitialized, IsLoggedIn;

		public static void Init(Action onInitComplete = null)
		{
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			var result = new Result();
			if (Application.internetReachability == NetworkReachability.NotReachable) result.Error = "network unreachable";
			else if (!File.Exists(userFile)) result.Cancelled = true;
			IsLoggedIn = result.Error == null && !result.Cancelled;
			callback(result);
		}

		public static void LogOut() { IsLoggedIn = false; }

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			var result = new Result();
			if (!IsLoggedIn) result.Error = "not logged in";
			else if (query.StartsWith("/me")) result.RawResult = File.ReadAllText(userFile);
			else result.Error = "unsupported query " + query;
			callback(result);
		}
	}
}
