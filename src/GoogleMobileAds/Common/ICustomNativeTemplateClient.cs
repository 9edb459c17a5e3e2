using System.Collections.Generic;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Client interface for custom native template ads.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        /// <summary>
        /// Returns the custom native ad's template id.
        /// </summary>
        string GetTemplateId();

        /// <summary>
        /// Get an image asset from its key.
        /// </summary>
        byte[] GetImageByteArray(string key);

        /// <summary>
        /// Returns a list of available asset names. Includes both image and
        /// string assets.
        /// </summary>
        List<string> GetAvailableAssetNames();

        /// <summary>
        /// Gets a string value from its key.
        /// </summary>
        string GetText(string key);

        /// <summary>
        /// Performs a click on the ad.
        /// </summary>
        /// <param name="assetName">Asset name.</param>
        void PerformClick(string assetName);

        /// <summary>
        /// Record an impression on this ad.
        /// </summary>
        void RecordImpression();
    }
}
