/*
 * Checks the daily-task list against the install records the server holds. Each test names the
 * packages present on the device at Launch, seeds Account.Installs, opens the list through the
 * main menu handler, and reads the Status labels in the order Host.Objects holds them.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DailyTaskTests : AppTest
{
    /// <summary>
    /// The install id is derived from the app id, so app 2 gets install_id 12. Status and Start go
    /// in as given, with Start in Unix seconds.
    /// </summary>
    private void Installed(int appId, int status, long start)
    {
        Account.Installs.Add(new Install { app_id = appId, install_id = 10 + appId, status = status, Start = start });
    }

    [Fact]
    public void AppsNotOnTheDeviceAreReportedAndTheListShowsInstallOrCheck()
    {
        Launch("com.example.notes");
        Installed(2, 0, Now);
        Tap(Find<MainMenuController>().DailyTask);
        Assert.Equal(new[] { "CHECK", "INSTALL", "INSTALL" }, new[] { Label("Status"), Label("Status", 2), Label("Status", 3) });
        Assert.Equal("Keep Application 2 days", Label("KeepDays", 2));
        // Only the notes package is on the device, so the record for app 2 is gone once the list
        // loads.
        Assert.Empty(Account.Installs);
        Assert.Equal(64, Object("Icon", 2).GetComponent<Image>().sprite.texture.width);
        Assert.Same(Object("Content").transform, Object("ItemTask", 2).transform.parent);
    }

    [Fact]
    public void WithEveryAppOnTheDeviceTheListShowsPendingGetAndDone()
    {
        Launch("com.example.notes", "com.example.weather", "com.example.puzzle");
        // Status 0 started a day and a second ago reads GET. Status 0 started now reads PENDING.
        // Status 1 reads DONE, which matches the expected order.
        Installed(1, 0, Now - RewardsServer.DaySeconds - 1);
        Installed(2, 0, Now);
        Installed(3, 1, Now - 3 * RewardsServer.DaySeconds);
        Tap(Find<MainMenuController>().DailyTask);
        Assert.Equal(new[] { "GET", "PENDING", "DONE" }, new[] { Label("Status"), Label("Status", 2), Label("Status", 3) });
        Assert.Equal(3, Account.Installs.Count);
    }

    [Fact]
    public void CheckRecordsTheInstallInstallOpensTheStoreAndGetClaimsTheStars()
    {
        Launch("com.example.notes");
        Tap(Find<MainMenuController>().DailyTask);
        Click("ButtonStatus");
        Assert.Equal(("PENDING", 0), (Label("Status"), Account.Installs[0].status));
        Click("ButtonStatus", 2);
        Assert.Equal(new[] { "market://details?id=com.example.weather" }, Host.OpenedUrls);

        // Moving the start back past one day is what turns the same record from PENDING into GET
        // at the next opening.
        Account.Installs[0].Start -= RewardsServer.DaySeconds + 1;
        Tap(Find<DailyTaskController>().Back);
        Tap(Find<MainMenuController>().DailyTask);
        Assert.Equal("GET", Label("Status"));
        Click("ButtonStatus");
        Assert.Equal(("DONE", 200), (Label("Status"), Account.point));
    }

    [Fact]
    public void WithoutAConnectionTheNoticeShows()
    {
        Launch();
        // The server is disposed after Launch, so only the request made by opening the daily tasks
        // goes unanswered.
        Server.Dispose();
        Tap(Find<MainMenuController>().DailyTask);
        Assert.Equal("No Conntection", Label("NoticeContent"));
    }
}
