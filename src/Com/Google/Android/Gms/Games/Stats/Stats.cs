/*
 * Declares the player-stats loading contract. loadPlayerStats takes an API client and a flag and
 * returns a PendingResult, and the result interface extends Result with getPlayerStats.
 */
namespace Com.Google.Android.Gms.Games.Stats
{
  using IJavaObject = UnityEngine.AndroidJavaObject;
  using Com.Google.Android.Gms.Common.Api;
  using Com.Google.Android.Gms.Common.Api.Proxy;
  using Com.Google.Android.Gms.Common.Api.Utility;

  public interface Stats_LoadPlayerStatsResult : Result
  {
    PlayerStats getPlayerStats();
  }

  public interface Stats
  {
    PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
  }
}
