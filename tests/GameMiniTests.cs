/*
 * Checks the mini-game menu: its star count and countdown labels come from the server account, the
 * wheel opens only once its countdown is over, and a turn pays the sector where the wheel stops.
 * The account is edited between two Launches, so the second start reads the new values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameMiniTests : AppTest
{
    [Fact]
    public void TheCountdownsComeFromTheServerAndTheWheelOpensOnlyWhenItsIsOver()
    {
        Launch();
        Account.WheelUntil = Now + 90;
        Account.KnifeHitUntil = Now + 200;
        Account.point = 40;
        Launch();
        Tap(Find<MainMenuController>().GameMini);
        Assert.Equal("40", Label("BagStars"));
        // Patterns rather than exact strings leave room for the seconds that pass between setting
        // WheelUntil and reading the label.
        Assert.Matches(@"^1:[0-2]\d$", Label("TimerWheel"));
        Assert.Matches(@"^3:[0-1]\d$", Label("TimerKnifeHit"));
        Assert.InRange(Object("TimerKnifeHitFill").GetComponent<Image>().fillAmount, 0.6f, 0.67f);
        Tap(Find<GameMenuController>().GameWheel);
        Assert.False(Object("LuckyWheel").activeSelf);

        // This keeps running host frames until the wheel timer label empties, within the given
        // bound. It returns false, failing the test, if that never happens.
        Assert.True(Host.RunUntil(() => Label("TimerWheel") == string.Empty, 6000));
        Tap(Find<GameMenuController>().GameWheel);
        Assert.True(Object("LuckyWheel").activeSelf);

        Tap(Find<GameMenuController>().Back);
        Server.Dispose();
        Tap(Find<MainMenuController>().GameMini);
        Assert.False(Object("Loading").activeSelf);
    }

    [Fact]
    public void TheWheelPaysTheSectorWhereItStopsOnceACooldown()
    {
        // The keys are the wheel's stopping angle modulo 360 as an int. C# keeps the sign of the
        // dividend, so a z of -30 gives key -30 and pays 15, while a z of 0 pays 1000.
        Dictionary<int, int> sectors = new Dictionary<int, int>
        {
            { 0, 1000 }, { -330, 50 }, { -300, 5 }, { -270, 15 }, { -240, 100 }, { -210, 50 },
            { -180, 5 }, { -150, 15 }, { -120, 100 }, { -90, 50 }, { -60, 5 }, { -30, 15 }
        };
        Launch();
        Tap(Find<MainMenuController>().GameMini);
        Assert.Equal((string.Empty, 0f), (Label("TimerWheel"), Object("TimerWheelFill").GetComponent<Image>().fillAmount));
        Tap(Find<GameMenuController>().GameWheel);
        FortuneWheelManager wheel = Find<FortuneWheelManager>();
        Sprite before = Object("TurnButton").GetComponent<Image>().sprite;
        Tap(wheel.TurnWheel);
        Assert.NotSame(before, Object("TurnButton").GetComponent<Image>().sprite);

        // The int cast truncates any fraction of a degree before the lookup. An angle that is not
        // a listed key throws KeyNotFoundException.
        int paid = sectors[(int)(wheel.Circle.transform.eulerAngles.z % 360)];
        Assert.Equal((paid, paid, paid.ToString()), (Account.point, Row.point, Label("WheelBagStars")));
        Assert.Contains("MoveStarDailyTask", Object("WheelStar1").GetComponent<Animation>().played);
        Assert.NotEqual(string.Empty, Label("TimerWheel"));

        Tap(Find<GameMenuController>().Back);
        Tap(Find<MainMenuController>().GameMini);
        // Forcing the wheel panel on while its cooldown runs and turning again must leave the
        // account at the first payout.
        Object("LuckyWheel").SetActive(true);
        Tap(Find<FortuneWheelManager>().TurnWheel);
        Assert.Equal(paid, Account.point);
    }
}
