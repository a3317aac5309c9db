/*
 * Declares read-only accessors for a player's statistics: session counts, lengths and percentiles,
 * days since last play, purchase counts, churn and spending probabilities, and projected spend.
 */
namespace Com.Google.Android.Gms.Games.Stats
{

  using IJavaObject = UnityEngine.AndroidJavaObject;
  using Com.Google.Android.Gms.Common.Api.Proxy;
  using Com.Google.Android.Gms.Common.Api.Utility;

  public interface PlayerStats
  {
    float getAverageSessionLength();
    float getChurnProbability();
    int getDaysSinceLastPlayed();
    int getNumberOfPurchases();
    int getNumberOfSessions();
    float getSessionPercentile();
    float getSpendPercentile();
    float getSpendProbability();
    float getHighSpenderProbability();
    float getTotalSpendNext28Days();
  }
}
