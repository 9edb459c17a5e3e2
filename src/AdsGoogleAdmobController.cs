/*
 * Drives Google Mobile Ads for its caller. The constructor initializes the SDK with the app id.
 * Each request method builds a fresh banner, interstitial or rewarded ad from an id in the
 * DataService Settings rows, hooks its events to the IAdsListener and starts loading. Each show
 * method shows an ad only once it has finished loading. The handlers read _listener when they
 * fire, so SetListener must be called before any ad event arrives.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Google Mobile Ads for GameMasterAds: the banner, the interstitial and the rewarded video, with
/// their ad unit ids read from the Settings rows that the server's config fills.
/// </summary>
public class AdsGoogleAdmobController : IAdsAdmob
{
    private DataService _dataService;
    private IAdsListener _listener;
    private BannerView _bannerView;
    private InterstitialAd _interstitial;
    private RewardedAd _rewardedAd;

    public AdsGoogleAdmobController(DataService dataService)
    {
        _dataService = dataService;
        InitTypeAds();
    }

    public void SetListener(IAdsListener listener)
    {
        _listener = listener;
    }

    public void InitTypeAds()
    {
        MobileAds.Initialize(GetSetting("AdmobAppId"));
    }

    public void OnLoadedBannerGoogleAdmob(int possition)
    {
        _bannerView = new BannerView(GetSetting("AdmobBannerId"), AdSize.Banner, (AdPosition)possition);
        // possition is cast straight to AdPosition, so 0 gives Top and 1 gives Bottom; a tap that
        // leaves the app is reported as a banner click.
        _bannerView.OnAdLeavingApplication += (sender, args) => _listener.OnClickBannerAds();
        _bannerView.LoadAd(new AdRequest.Builder().Build());
    }

    public void OnRequestAdInterstitialGoogleAdmob()
    {
        _interstitial = new InterstitialAd(GetSetting("AdmobInterstitialId"));
        _interstitial.OnAdLeavingApplication += (sender, args) => _listener.OnClickInterstitialAds();
        _interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void OnShowAdInterstitialGoogleAdmob()
    {
        if (_interstitial != null && _interstitial.IsLoaded())
        {
            _interstitial.Show();
        }
    }

    public void OnRequestAdRewardedGoogleAdmob()
    {
        _rewardedAd = new RewardedAd(GetSetting("AdmobRewardedId"));
        _rewardedAd.OnAdLoaded += (sender, args) => _listener.OnRewardedAdsLoaded();
        _rewardedAd.OnAdFailedToLoad += (sender, args) => Debug.Log("Rewarded video failed to load: " + args.Message);
        _rewardedAd.OnUserEarnedReward += (sender, reward) => _listener.OnWatchEndRewardedAds();
        _rewardedAd.OnAdClosed += (sender, args) => _listener.HandleRewardBasedVideoClosed();
        _rewardedAd.OnAdLeavingApplication += (sender, args) => _listener.OnClickRewardedAds();
        _rewardedAd.LoadAd(new AdRequest.Builder().Build());
    }

    public void OnShowAdRewardedGoogleAdmob()
    {
        if (_rewardedAd != null && _rewardedAd.IsLoaded())
        {
            _rewardedAd.Show();
        }
    }

    private string GetSetting(string name)
    {
        // GetStringWithName gives null for a missing row, which throws here. DataService seeds the
        // five ad names, but with empty values until InsertOrReplace stores the server's.
        return _dataService.GetStringWithName(name).ValueString;
    }
}
