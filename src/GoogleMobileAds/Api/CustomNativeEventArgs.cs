using System;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents an CustomNative event's arguments.
    /// </summary>
    public class CustomNativeEventArgs : EventArgs
    {
        /// <summary>
        /// Returns the event's CustomNativeTemplateAd.
        /// </summary>
        public CustomNativeTemplateAd nativeAd { set; get; }
    }
}
