namespace GoogleMobileAds.Common
{
  /// <summary>
  /// This interface is implemented by clients that wish to call the Google Mobile
  /// Ads SDK.
  /// </summary>
  public interface IMobileAdsClient
  {
    /// <summary>
    /// Initializes the Google Mobile Ads client with an app ID.
    /// </summary>
    /// <param name="appId">The app including this ad.</param>
    void Initialize(string appId);

    /// <summary>
    /// Sets the app's audio volume.
    /// </summary>
    /// <param name="volume">Volume.</param>
    void SetApplicationVolume(float volume);

    /// <summary>
    /// Sets whether the app is muted.
    /// </summary>
    /// <param name="muted">If set to <c>true</c> the app will be muted.</param>
    void SetApplicationMuted(bool muted);

    /// <summary>
    /// Sets whether the app pauses on background.
    /// </summary>
    /// <param name="pause">If set to <c>true</c> app will pause on background.</param>
    void SetiOSAppPauseOnBackground(bool pause);
  }
}
