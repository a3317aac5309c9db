/*
 * Top is the first member and therefore the enum's default value.
 */
namespace GoogleMobileAds.Api
{
  /// <summary>
  /// Google Mobile Ads banner positions.
  /// </summary>
  public enum AdPosition
  {
    Top,
    Bottom,
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight,
    Center
  }
}
