/*
 * Holds one friend's leaderboard row (rank, username, score and fbid), all set once by the
 * constructor.
 */
using UnityEngine;
using Facebook.Unity;


public class FriendData
{
    public int rank;
    public string username;
    public int score;
    public string fbid;
    public FriendData(int _rank, string _username, int _score, string _fbid)
    {
        rank = _rank;
        username = _username;
        score = _score;
        fbid = _fbid;
    }
}
