/*
 * Declares an ad-loader client: LoadAd starts a load for a request, and the outcome arrives
 * through either the failure event or the custom-template-loaded event.
 */
namespace GoogleMobileAds.Common
{
  using System;

  using GoogleMobileAds.Api;

  public interface IAdLoaderClient
  {
    event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
    event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

    /// <summary>
    /// Loads the ad.
    /// </summary>
    void LoadAd(AdRequest request);
  }
}
