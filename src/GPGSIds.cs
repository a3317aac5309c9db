/// <summary>
/// Holds the score leaderboard's identifier as a compile-time string constant.
/// </summary>
public static class GPGSIds{
	public const string
	leaderboard_score = "YOUR_LEADERBOARD_ID";
}
