// Ad-service stand-in for the Chartboost SDK (namespace ChartboostSDK, beside the first commit's
// enums): nothing is shown. Ads are cached from the start, as the SDK's auto-cache does; events
// arrive on a later frame.
using System;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");
        private readonly string _name;

        private CBLocation(string name)
        {
            _name = name;
        }

        public override string ToString()
        {
            return _name;
        }
    }

    public enum CBImpressionError
    {
        Internal,
        InternetUnavailable,
        NoAdFound
    }

    public static class Chartboost
    {
        /// <summary>
        /// Every completed rewarded video reports a reward of 1 here, whereas the SDK passes the
        /// amount set for the location.
        /// </summary>
        public const int RewardAmount = 1;
        private static bool _interstitialCached = true;
        private static bool _rewardedVideoCached = true;

        public static event Action<bool> didInitialize;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation> didCloseInterstitial;
        public static event Action<CBLocation> didClickInterstitial;
        public static event Action<CBLocation> didCacheInterstitial;
        public static event Func<CBLocation, bool> shouldDisplayInterstitial;
        public static event Action<CBLocation> didDisplayInterstitial;
        public static event Action<CBLocation, CBClickError> didFailToRecordClick;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;
        public static event Action<CBLocation> didCloseRewardedVideo;
        public static event Action<CBLocation> didClickRewardedVideo;
        public static event Action<CBLocation> didCacheRewardedVideo;
        public static event Func<CBLocation, bool> shouldDisplayRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didDisplayRewardedVideo;
        public static event Action<CBLocation> willDisplayVideo;

        /// <summary>
        /// The location is ignored: one flag serves all locations here, while the SDK keeps a
        /// cached ad per location.
        /// </summary>
        public static bool hasInterstitial(CBLocation location)
        {
            return _interstitialCached;
        }

        public static bool hasRewardedVideo(CBLocation location)
        {
            return _rewardedVideoCached;
        }

        public static void cacheInterstitial(CBLocation location)
        {
            Host.Post(() =>
            {
                _interstitialCached = true;
                didCacheInterstitial?.Invoke(location);
            });
        }

        public static void cacheRewardedVideo(CBLocation location)
        {
            Host.Post(() =>
            {
                _rewardedVideoCached = true;
                didCacheRewardedVideo?.Invoke(location);
            });
        }

        public static void showInterstitial(CBLocation location)
        {
            if (_interstitialCached && shouldDisplayInterstitial?.Invoke(location) != false)
            {
                _interstitialCached = false;
                Host.Post(() => didDisplayInterstitial?.Invoke(location));
                Host.Post(() => didDismissInterstitial?.Invoke(location));
            }
        }

        public static void showRewardedVideo(CBLocation location)
        {
            if (_rewardedVideoCached && shouldDisplayRewardedVideo?.Invoke(location) != false)
            {
                _rewardedVideoCached = false;
                Host.Post(() => didDisplayRewardedVideo?.Invoke(location));
                Host.Post(() => didCompleteRewardedVideo?.Invoke(location, RewardAmount));
                Host.Post(() => didDismissRewardedVideo?.Invoke(location));
            }
        }
    }
}
