/*
 * Signs the player in to Google Play Games through Unity's Social API, reports scores to one
 * leaderboard and opens its UI. The static isLoggedIn flag and a stored "GamecenterActivate" value
 * in SecuredPlayerPrefs (1 after a sign-in, 0 after a refusal) gate sign-in. After a refusal
 * ShowLeaderboard deletes that key to force a new sign-in and opens the UI through the
 * ShowLeaderboardResult callback.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GameCenterManager {

    public delegate void AuthenticateResultAction(bool _state);

    public static bool isLoggedIn = false;
    private static string leaderBoardID = GPGSIds.leaderboard_score;

    public static void AuthenticateToGameCenter(AuthenticateResultAction _authenticateResultAction = null)
    {
        // Success stores 1 and failure stores 0, so after a refusal later calls return here
        // until ShowLeaderboard deletes the key.
        if (SecuredPlayerPrefs.HasKey("GamecenterActivate") && SecuredPlayerPrefs.GetInt("GamecenterActivate") == 0)
            return;
        if (isLoggedIn)
            return;
        // The platform is configured, initialized and activated before Authenticate, so Social
        // calls are routed to Play Games.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
        .Build();

        PlayGamesPlatform.InitializeInstance(config);

        PlayGamesPlatform.DebugLogEnabled = false;

        PlayGamesPlatform.Activate();

        Social.localUser.Authenticate((bool success) => {
            if (success)
            {
                isLoggedIn = true;
                Debug.Log("Authentication successful");
                SecuredPlayerPrefs.SetInt("GamecenterActivate", 1);
                if (_authenticateResultAction != null)
                    _authenticateResultAction(true);
                // The loaded scores are only logged; nothing is stored or returned.
                Social.LoadScores(leaderBoardID, scores => {
                    if (scores.Length > 0)
                    {
                        Debug.Log("Got " + scores.Length + " scores");
                        string myScores = "Leaderboard:\n";
                        foreach (IScore score in scores)
                            myScores += "\t" + score.userID + " " + score.formattedValue + " " + score.date + "\n";
                        Debug.Log(myScores);
                    }
                    else
                        Debug.Log("No scores loaded");
                });
            }
            else {
                isLoggedIn = false;
                Debug.Log("Authentication failed");
                // Storing 0 keeps later calls from asking again until ShowLeaderboard deletes the key.
                SecuredPlayerPrefs.SetInt("GamecenterActivate", 0);
                if (_authenticateResultAction != null)
                    _authenticateResultAction(false);
            }
        });
    }

    /// <summary>
    /// Only the flag and the platform session are reset; the stored key stays as it was.
    /// </summary>
    public static void LogOut()
    {
        isLoggedIn = false;
        PlayGamesPlatform.Instance.SignOut();
    }

    public static void ReportScore(long score)
    {
        // When offline the score is dropped without a callback and is not queued.
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return;
        Social.Active.ReportScore(score, leaderBoardID, success => {
            if (success)
                Debug.Log("Reported score successfully");
            else
                Debug.Log("Failed to report score");
            Debug.Log(success ? "Reported score successfully" : "Failed to report score");
                Debug.Log("New Score:" + score);
        });
    }

    public static void ShowLeaderboard()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return;
        // Deleting the key and clearing isLoggedIn gets past both early returns in
        // AuthenticateToGameCenter; the UI then opens only if sign-in succeeds.
        if (SecuredPlayerPrefs.HasKey("GamecenterActivate") && SecuredPlayerPrefs.GetInt("GamecenterActivate") == 0)
        {
            isLoggedIn = false;
            SecuredPlayerPrefs.DeleteKey("GamecenterActivate");
            AuthenticateToGameCenter(ShowLeaderboardResult);
        }
        else
            ShowLeaderboardResult(true);
    }

    public static void ShowLeaderboardResult(bool _state)
    {
        // The cast relies on Activate having made Play Games the active Social platform.
        if (_state)
            (Social.Active as PlayGamesPlatform).ShowLeaderboardUI(leaderBoardID);
    }
}
