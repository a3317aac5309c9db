/*
 * Facebook login for the friends leaderboard. After login it reads the player and the friend ids,
 * and restores the best score kept on the game server. loadScoreBoard asks the game server for the
 * scores of the player and the friends and fills friendsScores for the home menu; setScore sends a
 * new best score. login and loadScoreBoard return a request whose onComplete action runs once it
 * has finished, even when it finished before the action was given.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class FBUtils : MonoBehaviour
{
	public delegate void LoginResultAction();

	public class Request
	{
		LoginResultAction action;
		bool isDone;

		public void onComplete(LoginResultAction _action)
		{
			action = _action;
			if (isDone) complete();
		}

		public void complete()
		{
			isDone = true;
			if (action != null) action();
			action = null;
		}
	}

	static FBUtils m_instance;

	public string fbid = string.Empty;
	public string firstnameFB = string.Empty;
	public string lastnameFB = string.Empty;
	public string emailFB = string.Empty;
	public List<FriendData> friendsScores = new List<FriendData>();
	List<string> friendIds = new List<string>();

	public static FBUtils instance
	{
		get
		{
			if (!m_instance)
			{
				GameObject _obj = new GameObject("FBUtils");
				DontDestroyOnLoad(_obj);
				m_instance = _obj.AddComponent<FBUtils>();
			}
			return m_instance;
		}
	}

	public bool isFBLoggedIn
	{
		get { return FB.IsLoggedIn; }
	}

	void Awake()
	{
		FB.Init();
	}

	public Request login()
	{
		Request _request = new Request();
		FB.LogInWithReadPermissions(new List<string> { "public_profile", "email", "user_friends" }, (ILoginResult _result) =>
		{
			if (!FB.IsLoggedIn)
			{
				_request.complete();
				return;
			}
			FB.API("/me?fields=id,first_name,last_name,email,friends", HttpMethod.GET, (IGraphResult _me) =>
			{
				if (_me.Error == null)
				{
					JSONObject _json = JSONObject.Create(_me.RawResult);
					fbid = _json["id"].str;
					firstnameFB = _json["first_name"].str;
					lastnameFB = _json["last_name"].str;
					emailFB = _json.HasField("email") ? _json["email"].str : string.Empty;
					friendIds.Clear();
					for (int i = 0; _json.HasField("friends") && i < _json["friends"].Count; i++)
					{
						friendIds.Add(_json["friends"][i].str);
					}
				}
				DBManager.loadMyScore((ServerResult _score) =>
				{
					if (_score.state && _score.json.HasField("score") && _score.json["score"].str.toInt() > SecuredPlayerPrefs.GetInt("myScore"))
					{
						SecuredPlayerPrefs.SetInt("myScore", _score.json["score"].str.toInt());
					}
					_request.complete();
				});
			});
		});
		return _request;
	}

	public void logout()
	{
		FB.LogOut();
		fbid = string.Empty;
		friendIds.Clear();
		friendsScores.Clear();
		if (HomeMenu.instance != null) HomeMenu.instance.onLoadLeaderboardComplete();
	}

	public Request loadScoreBoard()
	{
		Request _request = new Request();
		DBManager.requestLeaderboard((ServerResult _result) =>
		{
			if (_result.state && _result.json.HasField("scores"))
			{
				friendsScores.Clear();
				for (int i = 0; i < _result.json["scores"].Count; i++)
				{
					JSONObject _row = _result.json["scores"][i];
					friendsScores.Add(new FriendData(i + 1, _row["name"].str, _row["score"].str.toInt(), _row["fbid"].str));
				}
				if (HomeMenu.instance != null) HomeMenu.instance.onLoadLeaderboardComplete();
			}
			_request.complete();
		}, friendIds);
		return _request;
	}

	public void setScore(int _score)
	{
		if (isFBLoggedIn)
		{
			DBManager.sendScore(_score, (ServerResult _result) => { });
		}
	}
}
