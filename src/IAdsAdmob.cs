/*
 * Contract for setting up ad types, loading a banner at an integer position, and requesting and
 * showing interstitial and rewarded ads.
 */
using UnityEngine;

public interface IAdsAdmob{
    void InitTypeAds();

    void OnLoadedBannerGoogleAdmob(int possition);

    void OnRequestAdInterstitialGoogleAdmob();

    void OnShowAdInterstitialGoogleAdmob();

    void OnRequestAdRewardedGoogleAdmob();

    void OnShowAdRewardedGoogleAdmob();
    
}
