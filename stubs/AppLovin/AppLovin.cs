// Ad-service stand-in for the AppLovin SDK: nothing is shown. Events go, on a later frame, as
// strings through SendMessage to onAppLovinEventReceived of the object named by SetUnityAdListener.
using UnityEngine;

public static class AppLovin
{
    private static string _listenerName;
    private static bool _rewardedReady;
    private static bool _interstitialReady;

    /// <summary>The key set by SetSdkKey and the interstitials shown, for the host to read.</summary>
    public static string SdkKey { get; private set; }
    public static int InterstitialsShown { get; private set; }

    public static void InitializeSdk()
    {
    }

    public static void SetSdkKey(string sdkKey)
    {
        SdkKey = sdkKey;
    }

    public static void SetUnityAdListener(string gameObjectName)
    {
        _listenerName = gameObjectName;
    }

    public static void LoadRewardedInterstitial()
    {
        Host.Post(() =>
        {
            _rewardedReady = true;
            Send("LOADEDREWARDED");
        });
    }

    public static bool IsIncentInterstitialReady()
    {
        return _rewardedReady;
    }

    public static void ShowRewardedInterstitial()
    {
        if (_rewardedReady)
        {
            _rewardedReady = false;
            Host.Post(() => Send("REWARDAPPROVED"));
            Host.Post(() => Send("HIDDENREWARDED"));
        }
    }

    public static void PreloadInterstitial()
    {
        _interstitialReady = true;
    }

    public static bool HasPreloadedInterstitial()
    {
        return _interstitialReady;
    }

    public static void ShowInterstitial()
    {
        if (_interstitialReady)
        {
            _interstitialReady = false;
            InterstitialsShown++;
            Host.Post(() => Send("HIDDENINTER"));
        }
    }

    private static void Send(string adEvent)
    {
        GameObject listener = GameObject.Find(_listenerName);
        if (listener != null)
        {
            listener.SendMessage("onAppLovinEventReceived", adEvent);
        }
    }
}
