/*
 * Enumerates gender values for the ads API, with Unknown as the default member.
 */
namespace GoogleMobileAds.Api
{
  public enum Gender
  {
    Unknown,
    Male,
    Female
  }
}
