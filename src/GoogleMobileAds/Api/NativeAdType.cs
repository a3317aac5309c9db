/*
 * Lists native ad kinds; a custom template is the only kind defined.
 */
namespace GoogleMobileAds.Api
{
  public enum NativeAdType
  {
    CustomTemplate
  }
}
