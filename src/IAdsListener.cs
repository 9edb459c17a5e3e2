/*
 * Callbacks for clicks on each ad format, plus rewarded-video loaded, watched-to-end and closed
 * events.
 */
using UnityEngine;

public interface IAdsListener {

    void OnClickBannerAds();

    void OnClickInterstitialAds();

    void OnClickRewardedAds();

    void OnWatchEndRewardedAds();
   
    void OnRewardedAdsLoaded();

    void HandleRewardBasedVideoClosed();
}
