// Ad-service stand-in for the Google Mobile Ads SDK (namespace GoogleMobileAds.Api): nothing is
// shown and no network is reached. A load succeeds; showing a rewarded video plays it to the end.
// Events arrive on a later frame, never inside the call that caused them.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition
    {
        Top = 0,
        Bottom = 1
    }

    public class Reward : EventArgs
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeTemplateAd
    {
    }

    public abstract class Ad
    {
        private bool _loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request)
        {
            Host.Post(() =>
            {
                _loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return _loaded;
        }

        /// <summary>What the kind of ad does while shown, then closed.</summary>
        public void Show()
        {
            if (!_loaded)
            {
                return;
            }
            _loaded = false;
            WhileShown();
            Host.Post(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }

        protected virtual void WhileShown()
        {
        }

        /// <summary>A tap on a loaded ad takes the user out of the app to the advertiser.</summary>
        public void Click()
        {
            if (_loaded)
            {
                Host.Post(() => OnAdLeavingApplication?.Invoke(this, EventArgs.Empty));
            }
        }
    }

    public class BannerView : Ad
    {
        /// <summary>The banner on screen: the last one made.</summary>
        public static BannerView Last { get; private set; }

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            Last = this;
        }
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string adUnitId)
        {
        }
    }

    public class RewardedAd : Ad
    {
        public RewardedAd(string adUnitId)
        {
        }

        public event EventHandler<Reward> OnUserEarnedReward;

        protected override void WhileShown()
        {
            Host.Post(() => OnUserEarnedReward?.Invoke(this, new Reward()));
        }
    }
}
