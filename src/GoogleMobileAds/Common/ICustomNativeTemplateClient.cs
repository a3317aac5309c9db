namespace GoogleMobileAds.Common
{
  using System.Collections.Generic;

  using GoogleMobileAds.Api;

  /// <summary>
  /// Custom native template ads client interface.
  /// </summary>
  public interface ICustomNativeTemplateClient
  {
    /// <summary>
    /// Gets the template id.
    /// </summary>
    /// <returns>The template identifier.</returns>
    string GetTemplateId();

    /// <summary>
    /// Gets the image byte array.
    /// </summary>
    /// <returns>The image byte array.</returns>
    /// <param name="key">Key.</param>
    byte[] GetImageByteArray(string key);

    /// <summary>
    /// Gets the names of the available assets.
    /// </summary>
    /// <returns>The available asset names.</returns>
    List<string> GetAvailableAssetNames();

    /// <summary>
    /// Gets the text of a mapping tag.
    /// </summary>
    /// <returns>The text.</returns>
    /// <param name="key">Key.</param>
    string GetText(string key);

    /// <summary>
    /// Performs the click.
    /// </summary>
    /// <param name="assetName">Asset name.</param>
    void PerformClick(string assetName);

    /// <summary>
    /// Records the impression.
    /// </summary>
    void RecordImpression();
  }
}
