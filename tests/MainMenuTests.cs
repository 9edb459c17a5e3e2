/*
 * Checks the main menu flows: login and cached points, the account-lock notice, the stored config,
 * rewarded video payouts on each ad network, daily check-in, referral codes, scene navigation,
 * interstitial chance and the ad-click limit. Most tests Launch once, edit the server Account, and
 * Launch again so the app reads the change at start. The ad network is driven by sending its event
 * strings to the GameMasterAds object.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : AppTest
{
    [Fact]
    public void LoginShowsTheServerAccountAndStoresItInThePlayerRow()
    {
        Launch();
        Account.point = 120;
        Account.tt_point = 300;
        Account.point_ref = 40;
        Launch();
        Assert.Equal(("120", "300", "40"), (Label("Points"), Label("TotalPoints"), Label("ReferralPoints")));
        // The second login is expected to copy the server's points, code and this device's id into
        // the local player row.
        Assert.Equal((120, 300, Account.code, Device), (Row.point, Row.tt_point, Row.code, Row.uuid));
    }

    [Fact]
    public void WithoutAnAnswerTheCachedPointsStayShown()
    {
        Launch();
        Account.point = 70;
        Launch();
        // With the server gone, the third start gets no answer. The labels must then come from the
        // row the second start stored, and the loading panel must still be hidden.
        Server.Dispose();
        Launch();
        Assert.Equal("70", Label("Points"));
        Assert.False(Object("Loading").activeSelf);
    }

    [Theory]
    [InlineData(2, "Account Locked")]
    [InlineData(1, "Account has been terminated.")]
    public void ALockedOrTerminatedAccountShowsTheNoticeWhoseCloseQuits(int status, string title)
    {
        Launch();
        Account.status_account = status;
        Account.msg = "Too many ad clicks";
        Launch();
        Assert.True(Object("NotificationAccount").activeSelf);
        Assert.Equal((title, "Too many ad clicks"), (Label("AccountTitle"), Label("AccountContent")));
        Tap(Find<NotificationAccount>().Close);
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void TheConfigReplyLandsInTheSettingsRowsAndTheSdkKeyAtTheNextStart()
    {
        Launch();
        // At the first start the key is still empty. The config reply is stored in the settings
        // rows and only read back at the next start.
        Assert.Equal(string.Empty, AppLovin.SdkKey);
        DataService data = new DataService(StringUtils.DbName);
        Assert.Equal("standin-admob-rewarded", data.GetStringWithName("AdmobRewardedId").ValueString);
        Launch();
        Assert.Equal("standin-applovin-sdk-key", AppLovin.SdkKey);
        using SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(Path.Combine(Host.PersistentDataPath, StringUtils.DbName));
        // After two starts exactly one ApplovinId row exists, so storing the second reply does not
        // add a duplicate row.
        Assert.Equal(1, db.Table<Settings>().Count(s => s.Name == "ApplovinId"));
    }

    [Fact]
    public void AVideoWatchedToTheEndPaysOnEachNetwork()
    {
        Launch();
        // Setting tt_point to 1000 makes the later total of 1090 equal 1000 plus the three payouts
        // of 30.
        Account.tt_point = 1000;
        MainMenuController menu = Find<MainMenuController>();
        Assert.True(GameMasterAds.Instance.GetReloadedAdmob() && GameMasterAds.Instance.GetReloadedRewardedApplovin());
        Assert.True(Field<GoogleMobileAds.Api.BannerView>(Field<AdsGoogleAdmobController>(GameMasterAds.Instance, "_adsGoogleAdmobController"), "_bannerView").IsLoaded());

        // This is called without Tap, so the loop below can sample the points label frame by frame
        // while the count runs.
        menu.ActionEarnReward();
        List<string> shown = new List<string>();
        Host.RunUntil(() =>
        {
            shown.Add(Label("Points"));
            // The loop stops once the label reaches 30 and no request is pending. Every sampled
            // value lands in shown for the check that the count passed through something between 0
            // and 30.
            return Label("Points") == "30" && Host.Pending == 0;
        }, 1000);
        Assert.Equal("+30", Label("BonusText"));
        Assert.Contains("MoveStar", Object("Star1").GetComponent<Animation>().played);
        Assert.Contains(shown.Distinct(), p => p != "0" && p != "30");
        Assert.Equal(30, Row.point);

        Tap(menu.ActionEarnReward);
        Assert.Equal(("60", 60), (Label("Points"), Account.point));
        Tap(GameMasterAds.Instance.ShowRewardedChartboost);
        // Each network pays 30: the first video gives 30, the second 60 and Chartboost 90.
        Assert.Equal(("90", "1090", 90), (Label("Points"), Label("TotalPoints"), Row.point));
    }

    [Fact]
    public void QuickTapsWhileOneNetworkReloadsShowTheOther()
    {
        Launch();
        MainMenuController menu = Find<MainMenuController>();
        menu.ActionEarnReward();
        Host.RunFrame();
        menu.ActionEarnReward();
        Assert.False(GameMasterAds.Instance.GetReloadedRewarded());
        menu.ActionEarnReward();
        Host.RunFrame();
        Tap(menu.ActionEarnReward);
        // Four taps pay 90, that is three rewards of 30, so one of the four taps pays nothing.
        Assert.Equal(("90", 90), (Label("Points"), Account.point));
    }

    [Fact]
    public void AVideoClosedEarlyPaysNothing()
    {
        Launch();
        // The hidden event arrives without a completed video, so nothing may be credited and no
        // bonus text may appear.
        Tap(() => GameObject.Find("GameMasterAds").SendMessage("onAppLovinEventReceived", "HIDDENREWARDED"));
        Assert.Equal((0, "0", string.Empty), (Account.point, Label("Points"), Label("BonusText")));
    }

    [Fact]
    public void OneClickChecksInOnceAndACheckedDaySendsNothing()
    {
        Launch();
        MainMenuController menu = Find<MainMenuController>();
        Tap(menu.DailyLogin);
        Tap(menu.CloseDailyLogin);
        Tap(menu.DailyLogin);
        // Day 2 is drawn with alpha 50 out of 255 while only day 1 can be checked in.
        Assert.Equal(50, Object("Day2").GetComponent<Text>().color.a);
        // Opening and closing the panel before this click must not have checked in already.
        // Account.num_checkin_day becomes 1 only here.
        Click("CheckinDay1");
        Assert.False(Object("DailyLoginPanel").activeSelf);
        Assert.Equal(("+50", 50, 1), (Label("BonusText"), Account.point, Account.num_checkin_day));
        Assert.Contains("MoveCheckin", Object("Star1").GetComponent<Animation>().played);

        Tap(menu.DailyLogin);
        Assert.True(Object("Checked1").activeSelf);
        Click("CheckinDay1");
        // A second click on the checked day sends nothing, so the bonus text and points still show
        // the first check-in.
        Assert.Equal(("+50", "50"), (Label("BonusText"), Label("Points")));
    }

    [Fact]
    public void AFriendsCodePaysTheBonusAndAnUnknownCodeNothing()
    {
        Launch();
        Account.point = 50;
        Launch();
        // This registers a second device named friend directly through the server API, without a
        // token.
        Post("register", null, ("uuid", "friend"), ("timezone", "UTC"));
        MainMenuController menu = Find<MainMenuController>();
        Tap(menu.GiftCode);
        Assert.Equal(Account.code, Label("YourCode"));
        GiftCodeController gift = Find<GiftCodeController>();
        Tap(gift.ShowEnterCode);
        // The input text is set directly, as if typed, before EnterCode reads it.
        Object("CodeInput").GetComponent<Text>().text = "nosuch";
        Tap(gift.EnterCode);
        // An unknown code leaves the points unchanged, shows no bonus and puts the server's 400
        // status into CodeError.
        Assert.Equal((50, 1, string.Empty, "400"), (Account.point, Account.status_refer, Label("BonusText"), Label("CodeError")));
        Assert.Equal(("50", 50), (Label("Points"), Row.point));

        Tap(menu.GiftCode);
        Tap(gift.ShowEnterCode);
        // The friend's code typed in lower case must still be accepted.
        Object("CodeInput").GetComponent<Text>().text = Server.Account("friend").code.ToLower();
        Tap(gift.EnterCode);
        // 50 stars plus the 100 bonus gives 150, and the friend earns ReferralStars for the code's
        // use.
        Assert.Equal(("+100", "150", RewardsServer.ReferralStars), (Label("BonusText"), Label("Points"), Server.Account("friend").point_ref));
        Assert.Contains("MoveGiftCode", Object("Star1").GetComponent<Animation>().played);

        Tap(menu.GiftCode);
        // Once a code has been used, reopening the gift panel swaps the enter-code button for the
        // rewarded-friend one.
        Assert.True(Object("RewardedFriendButton").activeSelf);
        Assert.False(Object("EnterCodeButton").activeSelf);
    }

    [Fact]
    public void RewardedFriendClaimsTheReferralStars()
    {
        Launch();
        Post("register", null, ("uuid", "friend"), ("timezone", "UTC"));
        // The friend enters this device's code, so this account shows 100 referral stars after the
        // relaunch.
        Post("references", "friend", ("code", Account.code));
        Launch();
        Assert.Equal("100", Label("ReferralPoints"));
        Tap(Find<MainMenuController>().GiftCode);
        Tap(Find<GiftCodeController>().RewardedFriend);
        // Claiming moves the 100 referral stars into points and clears point_ref.
        Assert.Equal(("100", 100, 0), (Label("Points"), Account.point, Account.point_ref));
    }

    [Fact]
    public void CopyEndShareCopiesTheCodeAndOpensTheStorePage()
    {
        Launch();
        Tap(Find<MainMenuController>().GiftCode);
        Tap(Find<GiftCodeController>().CopyEndShare);
        Assert.Equal(Account.code, GUIUtility.systemCopyBuffer);
        Assert.Equal(new[] { "market://details?id=com.example.makemoney" }, Host.OpenedUrls);
    }

    [Fact]
    public void TheMenuOpensEachSceneAndBackOrEscapeReturns()
    {
        Launch();
        MainMenuController menu = Find<MainMenuController>();
        Tap(menu.GameMini);
        Assert.Equal("GameMini", Host.ActiveScene);
        Tap(Find<GameMenuController>().Back);
        Tap(Find<MainMenuController>().Settings);
        Assert.Equal("Setting", Host.ActiveScene);
        // Escape is pressed through Host, and the Settle after it lets the scene change finish
        // before the next Find.
        Host.PressKey(KeyCode.Escape);
        Host.Settle();
        Tap(Find<MainMenuController>().ActionPayment);
        Assert.Equal("Redeem", Host.ActiveScene);
        Host.PressKey(KeyCode.Escape);
        Host.Settle();
        Tap(Find<MainMenuController>().DailyTask);
        Assert.Equal("DailyTask", Host.ActiveScene);
        Tap(Find<DailyTaskController>().Back);
        Assert.Equal("MainMenu", Host.ActiveScene);
        // After the tour through every scene and back, only one GameMasterAds object exists, so
        // returning to MainMenu does not build a second one.
        Assert.Single(Host.Objects, o => o.name == "GameMasterAds");

        menu = Find<MainMenuController>();
        Tap(menu.ActionRatingApp);
        Assert.Equal(new[] { "market://details?id=com.gold.makemoney" }, Host.OpenedUrls);
        Tap(menu.EggBreakGame);
        Assert.Equal("This feature available in next version", Label("NoticeContent"));
        Tap(Find<NotificationController>().Close);
        Assert.False(Object("Notification").activeSelf);
    }

    [Theory]
    [InlineData(0, false)]
    [InlineData(100, true)]
    public void ASceneStartShowsAnInterstitialWithTheChanceRatio(int ratio, bool shown)
    {
        Launch();
        Account.ratio_interstitial = ratio;
        Launch();
        int before = AppLovin.InterstitialsShown;
        // Two round trips start the Redeem and MainMenu scenes twice each. With a ratio of 100 at
        // least one interstitial must show, and with 0 none may.
        for (int i = 0; i < 2; i++)
        {
            Tap(Find<MainMenuController>().ActionPayment);
            Tap(Find<PaymentController>().Back);
        }
        Assert.Equal(shown, AppLovin.InterstitialsShown > before);
    }

    [Fact]
    public void AdClicksAreReportedAndPastTheLimitTheAppQuits()
    {
        Launch();
        for (int i = 0; i < RewardsServer.ClickLimit; i++)
        {
            Tap(() => GameObject.Find("GameMasterAds").SendMessage("onAppLovinEventReceived", "CLICKED"));
        }
        // Exactly ClickLimit reported clicks are allowed without quitting; the next click below
        // makes the app quit.
        Assert.Equal((RewardsServer.ClickLimit, false), (Account.num_click_reward, Host.QuitRequested));
        Tap(() => GameObject.Find("GameMasterAds").SendMessage("onAppLovinEventReceived", "CLICKED"));
        Assert.True(Host.QuitRequested);
    }
}
