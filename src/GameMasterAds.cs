/*
 * Acts as the ad hub shared across scenes. The first instance survives scene loads, later copies
 * destroy themselves, and the static Instance points to the survivor. AdMob is reached through
 * AdsGoogleAdmobController, AppLovin through string events sent to this GameObject, and Chartboost
 * through static events subscribed in OnEnable. Rewarded views from all three networks feed one
 * _canEarnReward flag: a completion event sets it, and the matching close event reads it to call
 * OnRewared or OnCloseVideo on the registered IAdsWatchEnd, then clears it. Ad clicks are reported
 * to the server, whose reply can close the application.
 */
using ChartboostSDK;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class GameMasterAds : MonoBehaviour, IAdsListener
{
    private AdsGoogleAdmobController _adsGoogleAdmobController;
    /// <summary>
    /// Receives the outcome of each closed rewarded ad. It must be set through SetListenerWatchEnd
    /// before any rewarded ad closes, because the close handlers call it directly.
    /// </summary>
    private IAdsWatchEnd _watchEnd;

    public static GameMasterAds Instance;
    private GameObject _rewardDialog;

    /// <summary>
    /// Set by the AdMob loaded callback and cleared as soon as an AdMob rewarded ad is shown.
    /// </summary>
    private bool _rewardLoadedAdmob = false;
    /// <summary>
    /// Set when a network reports a completed view; read and then reset by the close handlers.
    /// </summary>
    private bool _canEarnReward = false;
    /// <summary>
    /// Driven by the AppLovin LOADEDREWARDED and LOADREWARDEDFAILED events, and cleared whenever an
    /// AppLovin rewarded ad is shown.
    /// </summary>
    private bool _rewardedLoadedApplovin = false;
    /// <summary>
    /// Alternates between 1 and 2 so that ShowRewardedVideo takes turns between AdMob and AppLovin.
    /// </summary>
    private int sortAd = 1;
    private int _sortAdInterstitial = 1;
    private int _purchaseNoAds = 0;
    private int _purchaseNoAdsFreeContinue = 0;

    private DataService _dataService;
    public static bool _isLogin = false;
    /// <summary>
    /// Static, so it outlives scene loads and records that a persistent copy already exists.
    /// </summary>
    private static bool created = false;

    public void SetListenerWatchEnd(IAdsWatchEnd watchEnd)
    {
        _watchEnd = watchEnd;
    }
    public void GetInstance()
    {
        // Only the first caller becomes Instance. Start calls this, so Instance stays null until a
        // GameMasterAds Start has run, and other scenes that use it rely on that order.
        if(Instance == null)
        {
            Instance = this;
        }
    }
    public bool GetReloadedRewarded()
    {
        // True when either AdMob or AppLovin reports a rewarded ad ready.
        if (GetReloadedAdmob() || GetReloadedRewardedApplovin())
            return true;
        else
            return false;
    }
    public bool GetReloadedAdmob() { return _rewardLoadedAdmob; }
    public bool GetReloadedRewardedApplovin() { return _rewardedLoadedApplovin; }
    private void Awake()
    {
        _dataService = new DataService(StringUtils.DbName);
        AppLovin.InitializeSdk();
        // Every copy initializes AppLovin and opens a DataService before this check; only the
        // first copy is kept.
        if (!created)
        {
            // Keeps this GameObject across scene loads so that ad state and SDK subscriptions
            // persist.
            DontDestroyOnLoad(this.gameObject);
            created = true;
        }
        else
        {
            Destroy(this.gameObject);
        }

    }
    private void Start()
    {
        GetInstance();
        InitAds();
        Instance.LoadBanner();
        Instance.CacheRewardVideo();
        // The AppLovin key comes from the local database entry named ApplovinId, so that entry
        // must exist.
        string sdkKey = _dataService.GetStringWithName("ApplovinId").ValueString;
        AppLovin.SetSdkKey(sdkKey);
        // AppLovin delivers its events by name to the GameObject called GameMasterAds, and
        // onAppLovinEventReceived handles them, so the object must keep that name.
        AppLovin.SetUnityAdListener("GameMasterAds");
        AppLovin.LoadRewardedInterstitial();
    }
    public void LoadBanner()
    {
        _adsGoogleAdmobController.OnLoadedBannerGoogleAdmob(1);
    }
    public void CacheInterstitial()
    {
        _adsGoogleAdmobController.OnRequestAdInterstitialGoogleAdmob();
    }
    public void CacheRewardVideo()
    {
        _adsGoogleAdmobController.OnRequestAdRewardedGoogleAdmob();
    }
    public void CacheRewardApplovin()
    {
        AppLovin.LoadRewardedInterstitial();
    }
    /// <summary>
    /// Flips sortAd before trying, so each call advances the turn even when nothing shows. The
    /// first call tries AdMob, the next AppLovin, then AdMob again.
    /// </summary>
    public void ShowRewardedVideo()
    {
        if (sortAd == 1)
        {
            sortAd = 2;
            ShowRewardedVideoAdmob();
        }
        else if (sortAd == 2)
        {
            sortAd = 1;
            ShowRewardedApplovin();
        }
    }
    /// <summary>
    /// Falls back to AppLovin when no AdMob reward is loaded. If neither is ready, nothing is shown
    /// and IAdsWatchEnd gets no callback.
    /// </summary>
    public void ShowRewardedVideoAdmob()
    {
        if (_rewardLoadedAdmob)
        {
            _adsGoogleAdmobController.OnShowAdRewardedGoogleAdmob();
            _rewardLoadedAdmob = false;
        }
        else if (AppLovin.IsIncentInterstitialReady())
        {
            AppLovin.ShowRewardedInterstitial();
            _rewardedLoadedApplovin = false;
        }
    }


    /// <summary>
    /// When AppLovin is not ready but a reward is flagged, it re-enters ShowRewardedVideo. On the
    /// AppLovin turn sortAd is already 1, so the re-entry sets it to 2 and tries AdMob, which falls
    /// back to AppLovin only if that is ready, ending the chain.
    /// </summary>
    public void ShowRewardedApplovin()
    {
        if (AppLovin.IsIncentInterstitialReady())
        {
            AppLovin.ShowRewardedInterstitial();
            _rewardedLoadedApplovin = false;
        }
        else if (GetReloadedRewarded())
        {
            ShowRewardedVideo();
        }
    }


    /// <summary>
    /// Tries Chartboost first, then the AdMob and AppLovin rotation if either is flagged ready, and
    /// otherwise AppLovin directly.
    /// </summary>
    public void ShowRewardedChartboost()
    {
        if (Chartboost.hasRewardedVideo(CBLocation.Default))
        {
            Chartboost.showRewardedVideo(CBLocation.Default);
        }
        else if (GetReloadedRewarded())
        {
            ShowRewardedVideo();
        }
        else
        {
            ShowRewardedApplovin();
        }
    }


    public void ShowInterstitialAdmob()
    {
        _adsGoogleAdmobController.OnShowAdInterstitialGoogleAdmob();
    }


    public void ShowInterstitialChartboost()
    {
        if (Chartboost.hasInterstitial(CBLocation.Default))
        {
            Chartboost.showInterstitial(CBLocation.Default);
        }
    }


    public void ShowInterstital()
    {
        // The first call may show nothing: with no preloaded interstitial it only starts a
        // preload, and HIDDENINTER preloads the next one after each close.
        if (AppLovin.HasPreloadedInterstitial())
        {
            AppLovin.ShowInterstitial();
        }
        else
        {
            AppLovin.PreloadInterstitial();
        }
    }

    private void Update()
    {
        
    }
    private void InitAds()
    {
        #region ADMOb
        // Created in Start rather than Awake, so LoadBanner and the Cache methods only work after
        // Start has run.
        _adsGoogleAdmobController = new AdsGoogleAdmobController(_dataService);
        _adsGoogleAdmobController.SetListener(this);
        #endregion

    }
    #region Admob Event
    // --------------------------------------------
    //          CLICK EVENT ADMOB
    // --------------------------------------------
    public void OnClickBannerAds()
    {
        // Click types sent to the server are 1 for banner, 2 for interstitial and 0 for rewarded;
        // AppLovin and Chartboost clicks reuse these.
        StartCoroutine(AddClickAds("1"));
    }
    public void OnClickInterstitialAds()
    {
        StartCoroutine(AddClickAds("2"));
    }
    public void OnClickRewardedAds()
    {
        StartCoroutine(AddClickAds("0"));
    }
    public void OnWatchEndRewardedAds()
    {
        
        Debug.Log("OnWatchEndRewardedAds-------->");
        // Only marks the reward as earned; the payout happens in HandleRewardBasedVideoClosed.
        _canEarnReward = true;
    }
    public void OnRewardedAdsLoaded()
    {
        _rewardLoadedAdmob = true;
    }
    public void HandleRewardBasedVideoClosed()
    {
        Debug.Log("HandleRewardBasedVideoClosed-------->");
        // Requests the next AdMob rewarded ad at once. _rewardLoadedAdmob turns true again only
        // through OnRewardedAdsLoaded.
        _adsGoogleAdmobController.OnRequestAdRewardedGoogleAdmob();
        if (_canEarnReward)
        {
            _watchEnd.OnRewared();
        }
        else
        {
            _watchEnd.OnCloseVideo();
        }
        // Cleared after each close so that an earlier completion is not paid out for a later
        // unfinished view.
        _canEarnReward = false;
    }
    private void onAppLovinEventReceived(string ev)
    {
        // Matching uses Contains and runs in order, so REWARDAPPROVEDINFO, which contains
        // REWARDAPPROVED, is caught first and ignored. Any event containing CLICKED is reported as
        // click type 0.
        if (ev.Contains("REWARDAPPROVEDINFO"))
        {
            
        }
        else if (ev.Contains("LOADEDREWARDED"))
        {
            _rewardedLoadedApplovin = true;
        }
        else if (ev.Contains("LOADREWARDEDFAILED"))
        {
            _rewardedLoadedApplovin = false;
        }
        else if (ev.Contains("HIDDENINTER"))
        {
            Debug.Log("HIDDENINTER-------->");
            AppLovin.PreloadInterstitial();
        }
        else if (ev.Contains("REWARDAPPROVED"))
        {
            Debug.Log("REWARDAPPROVED-------->");
            _canEarnReward = true;
        }
        else if (ev.Contains("CLICKED"))
        {
            OnClickRewardedAds();
        }
        else if (ev.Contains("HIDDENREWARDED"))
        {
            Debug.Log("HIDDENREWARDED-------->");
            // Starts loading the next AppLovin rewarded ad before reporting the result, as the
            // other networks' close paths do.
            AppLovin.LoadRewardedInterstitial();
            if (_canEarnReward)
            {
                _watchEnd.OnRewared();
            }
            else
            {
                _watchEnd.OnCloseVideo();
            }
            _canEarnReward = false;
        }
    }
    /// <summary>
    /// Posts the click type along with the device id. Network and HTTP errors are silently dropped.
    /// </summary>
    public IEnumerator AddClickAds(string type)
    {
        string androidId = GetUUIDAndroid();
        WWWForm form = new WWWForm();
        form.AddField("type", type);
        UnityWebRequest uwr = UnityWebRequest.Post(StringUtils.ADD_CLICKED, form);
        uwr.SetRequestHeader("H-Offer-version", "1.0");
        uwr.SetRequestHeader("H-Offer-token", androidId);
        yield return uwr.SendWebRequest();
        if (uwr.isNetworkError || uwr.isHttpError)
        {
        }
        else
        {
            Debug.Log("Received: " + uwr.downloadHandler.text);
            // JsonUtility leaves process at 0 when the field is absent, so only an explicit 1
            // quits the application.
            Process n = JsonUtility.FromJson<Process>(uwr.downloadHandler.text);
            if (n.process == 1)
            {
                Application.Quit();
            }
        }
        uwr.Dispose();
    }
    public string GetUUIDAndroid()
    {

        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
        AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
        string android_id = secure.CallStatic<string>("getString", contentResolver, "android_id");
        return android_id;

    }
    #endregion

    #region ChartBoost Event
    /// <summary>
    /// Also removes didInitialize, which OnEnable does not add; removing a handler that is not
    /// attached has no effect.
    /// </summary>
    void OnDisable()
    {
        // Remove event handlers
        Chartboost.didInitialize -= didInitialize;
        Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
        Chartboost.didDismissInterstitial -= didDismissInterstitial;
        Chartboost.didCloseInterstitial -= didCloseInterstitial;
        Chartboost.didClickInterstitial -= didClickInterstitial;
        Chartboost.didCacheInterstitial -= didCacheInterstitial;
        Chartboost.shouldDisplayInterstitial -= shouldDisplayInterstitial;
        Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
        Chartboost.didFailToRecordClick -= didFailToRecordClick;
        Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
        Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
        Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
        Chartboost.didClickRewardedVideo -= didClickRewardedVideo;
        Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
        Chartboost.shouldDisplayRewardedVideo -= shouldDisplayRewardedVideo;
        Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
        Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;
        Chartboost.willDisplayVideo -= willDisplayVideo;
    }
    /// <summary>
    /// Subscribes on every enable so these pair with the removals in OnDisable.
    /// </summary>
    void OnEnable()
    {
        // Listen to all impression-related events
        Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
        Chartboost.didDismissInterstitial += didDismissInterstitial;
        Chartboost.didCloseInterstitial += didCloseInterstitial;
        Chartboost.didClickInterstitial += didClickInterstitial;
        Chartboost.didCacheInterstitial += didCacheInterstitial;
        Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
        Chartboost.didDisplayInterstitial += didDisplayInterstitial;
        Chartboost.didFailToRecordClick += didFailToRecordClick;
        Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
        Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
        Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
        Chartboost.didClickRewardedVideo += didClickRewardedVideo;
        Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
        Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
        Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
        Chartboost.willDisplayVideo += willDisplayVideo;
    }
    void didInitialize(bool status)
    {
        Debug.Log(string.Format("didInitialize: {0}", status));
    }
    void didFailToLoadInterstitial(CBLocation location, CBImpressionError error)
    {
        Debug.Log(string.Format("didFailToLoadInterstitial: {0} at location {1}", error, location));
    }
    void didDismissInterstitial(CBLocation location)
    {
        Debug.Log("didDismissInterstitial: " + location);
        // Caches the next Chartboost interstitial once one is dismissed.
        Chartboost.cacheInterstitial(CBLocation.Default);
    }
    void didCloseInterstitial(CBLocation location)
    {
        Debug.Log("didCloseInterstitial: " + location);
    }
    void didClickInterstitial(CBLocation location)
    {
        Debug.Log("didClickInterstitial: " + location);
        OnClickInterstitialAds();
    }
    void didCacheInterstitial(CBLocation location)
    {
        Debug.Log("didCacheInterstitial: " + location);
    }
    bool shouldDisplayInterstitial(CBLocation location)
    {
        // Returning true lets Chartboost display any interstitial it has ready.
        return true;
    }
    void didDisplayInterstitial(CBLocation location)
    {
        Debug.Log("didDisplayInterstitial: " + location);
    }
    void didFailToRecordClick(CBLocation location, CBClickError error)
    {
        Debug.Log(string.Format("didFailToRecordClick: {0} at location: {1}", error, location));
    }
    void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error)
    {
        Debug.Log(string.Format("didFailToLoadRewardedVideo: {0} at location {1}", error, location));
    }
    void didDismissRewardedVideo(CBLocation location)
    {
        Debug.Log("didDismissRewardedVideo: " + location);
        // Recaches before calling IAdsWatchEnd, matching the AdMob and AppLovin close handlers.
        Chartboost.cacheRewardedVideo(CBLocation.Default);
        if (_canEarnReward)
        {
            _watchEnd.OnRewared();
        }
        else
        {
            _watchEnd.OnCloseVideo();
        }
        _canEarnReward = false;
    }
    void didCloseRewardedVideo(CBLocation location)
    {
        Debug.Log("didCloseRewardedVideo: " + location);
    }
    void didClickRewardedVideo(CBLocation location)
    {
        Debug.Log("didClickRewardedVideo: " + location);
        OnClickRewardedAds();
    }
    void didCacheRewardedVideo(CBLocation location)
    {
        Debug.Log("didCacheRewardedVideo: " + location);
    }
    bool shouldDisplayRewardedVideo(CBLocation location)
    {
        // Returning true lets Chartboost display any rewarded video it has ready.
        return true;
    }
    void didCompleteRewardedVideo(CBLocation location, int reward)
    {
        // The reward amount passed in is ignored; only completion counts.
        _canEarnReward = true;
    }
    void didDisplayRewardedVideo(CBLocation location)
    {
        Debug.Log("didDisplayRewardedVideo: " + location);
    }
    void willDisplayVideo(CBLocation location)
    {
        Debug.Log("willDisplayVideo: " + location);
    }

    #endregion
}

/// <summary>
/// Shape of the click-report reply. A process value of 1 makes AddClickAds quit the application,
/// and msg is not read here.
/// </summary>
[Serializable]
public class Process
{
    public int process;
    public string msg;
}
