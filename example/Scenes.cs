using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: the scene files are not written, so each scene's builder creates its objects
/// with the components and the [SerializeField] references its scripts read, as Unity would load
/// them. Art is a blank placeholder sprite.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// One 1x1 sprite is shared by every Picture and by the item-status sprites, so all art looks
    /// alike.
    /// </summary>
    private static readonly Sprite Blank = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));

    /// <summary>
    /// Starts the rewards server stand-in, points every StringUtils URL at it, sets the device and
    /// the persistent data folder, registers the scenes and loads MainMenu on the next frame.
    /// </summary>
    public static void Start(RewardsServer server, string dataPath, string androidId, string[] installedPackages)
    {
        // Const fields are skipped because they cannot be set; each remaining public field is read
        // and written as a static string.
        foreach (FieldInfo field in typeof(StringUtils).GetFields().Where(f => !f.IsLiteral))
        {
            field.SetValue(null, Regex.Replace((string)field.GetValue(null), "^[^/]+/api/", server.Address + "/api/"));
        }
        Host.PersistentDataPath = dataPath;
        Host.AndroidId = androidId;
        Host.InstalledPackages.Clear();
        Host.InstalledPackages.AddRange(installedPackages);
        Host.RegisterScene("MainMenu", MainMenu);
        Host.RegisterScene("GameMini", GameMini);
        Host.RegisterScene("DailyTask", DailyTask);
        Host.RegisterScene("Redeem", Redeem);
        Host.RegisterScene("Setting", Setting);
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
    }

    private static void MainMenu()
    {
        // The scene holds the ads object each time it loads; the first one is kept across scenes.
        new GameObject("GameMasterAds").AddComponent<GameMasterAds>();
        new GameObject("UnityMainThreadDispatcher").AddComponent<UnityMainThreadDispatcher>();
        GameObject menu = new GameObject("MainMenu");
        Text bonus = Label("BonusText", menu);
        bonus.gameObject.AddComponent<Animation>();
        // Five stars, Star1 to Star5 in array order, each with an Animation and a
        // StarRewardController; their transforms become _stars.
        Transform[] stars = Enumerable.Range(1, 5).Select(i => Star<StarRewardController>("Star" + i, menu)).ToArray();

        GameObject checkIn = Panel("DailyLoginPanel", menu);
        // Seven items with CheckinDay1 first, so index i of _itemCheckin holds day i + 1.
        Wire(checkIn.AddComponent<CheckInController>(), "_itemCheckin", Enumerable.Range(1, 7).Select(i => CheckInItem(i, checkIn)).ToArray());

        GameObject gift = Panel("GiftCodePanel", menu);
        GameObject info = Child("InfoPopup", gift);
        GameObject enter = Panel("EnterCodePopup", gift);
        // Inside the gift panel, the info popup is a plain active child and the enter-code popup
        // is an inactive panel. Activating the gift panel therefore shows the info popup first.
        Wire(gift.AddComponent<GiftCodeController>(), "_popupEnterCode", enter, "_popupInfo", info,
            "_buttonEnterCode", Child("EnterCodeButton", info), "_buttonRewardedFriend", Panel("RewardedFriendButton", info),
            "_textNotifiAdded", Label("CodeAddedNote", info), "_textYourCode", Label("YourCode", info), "_textEnterCode", Label("CodeInput", enter));

        GameObject account = Panel("NotificationAccount", menu);
        Wire(account.AddComponent<NotificationAccount>(), "_title", Label("AccountTitle", account), "_content", Label("AccountContent", account));

        Wire(menu.AddComponent<MainMenuController>(), "_dailyLoginPanel", checkIn, "_giftCodePannel", gift,
            "_pannelLoading", Panel("Loading", menu), "_pannelNotification", Notice(menu), "_pannelNotificationAccount", account,
            "_stars", stars, "_amountStarText", Label("Points", menu), "_amountTotalStar", Label("TotalPoints", menu),
            "_textErrorEnterCodeFailue", Label("CodeError", menu), "_textBonusAnimation", bonus, "_amountRefer", Label("ReferralPoints", menu));
    }

    private static void GameMini()
    {
        GameObject games = new GameObject("GameMini");
        GameObject wheel = Panel("LuckyWheel", games);
        // The wheel's stars carry StarRewardDailyTask rather than StarRewardController, and
        // _spriteDisable is a separate 1x1 sprite rather than Blank.
        Wire(wheel.AddComponent<FortuneWheelManager>(), "Circle", Child("Circle", wheel),
            "_stars", Enumerable.Range(1, 5).Select(i => Star<StarRewardDailyTask>("WheelStar" + i, wheel)).ToArray(),
            "_starAmount", Label("WheelBagStars", wheel), "_turnButton", Picture("TurnButton", wheel).gameObject,
            "_spriteDisable", Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f)));
        // Only the two game entry objects get Button components, so Program can tap them by the
        // names GameWheelButton and GameKnifeHitButton.
        Wire(games.AddComponent<GameMenuController>(), "_gameWheelLucky", wheel, "_loading", Panel("Loading", games),
            "_timerTextWheel", Label("TimerWheel", games), "_timerTextKnifeHit", Label("TimerKnifeHit", games), "_bagStarText", Label("BagStars", games),
            "_timerImgWheel", Picture("TimerWheelFill", games), "_timerImgKnifehit", Picture("TimerKnifeHitFill", games),
            "_gameWheel", Child("GameWheelButton", games).AddComponent<Button>(), "_gameKnifehit", Child("GameKnifeHitButton", games).AddComponent<Button>());
    }

    private static void DailyTask()
    {
        GameObject tasks = new GameObject("DailyTask");
        // ItemTask is built at the root rather than under DailyTask. It is fully wired and handed
        // to Host.Prefab before DailyTaskController receives it as _itemTask.
        GameObject item = new GameObject("ItemTask");
        GameObject button = Picture("ButtonStatus", item).gameObject;
        button.AddComponent<Button>();
        // The get, taken and pending sprites are all Blank, so in the printed scene a status
        // change shows only in the Status text.
        Wire(item.AddComponent<ItemTaskController>(), "_bannerApp", Picture("Icon", item), "_keepDayText", Label("KeepDays", item),
            "_textButtonStatus", Label("Status", button), "_loading", Child("ItemLoading", item), "_buttonStatus", button,
            "_get", Blank, "_taken", Blank, "_pending", Blank);
        Host.Prefab(item);
        Wire(tasks.AddComponent<DailyTaskController>(), "_loading", Panel("Loading", tasks), "_notification", Notice(tasks),
            "_itemTask", item, "_content", Child("Content", tasks));
    }

    private static void Redeem()
    {
        GameObject payment = new GameObject("Redeem");
        GameObject details = Panel("PaymentDetails", payment);
        Wire(details.AddComponent<PaymentDetailsController>(), "_textAmount", Label("Amount", details),
            "_yourNameText", Label("YourName", details), "_emailPaymentText", Label("Email", details));
        Wire(payment.AddComponent<PaymentController>(), "_pannelPaymentDetail", details, "_loading", Panel("Loading", payment), "_notification", Notice(payment));
    }

    private static void Setting()
    {
        new GameObject("IAPManager").AddComponent<IAPManager>();
        new GameObject("Setting").AddComponent<SettingController>();
    }

    /// <summary>
    /// For day 3 this makes CheckinDay3, with a Day3Stars label reading +50
    /// (RewardsServer.CheckinStars) and a Day3 label reading Day 3. The day number keeps these
    /// names and Checked3 unique across the seven items, while Frame, StarIcon and Line repeat.
    /// </summary>
    private static GameObject CheckInItem(int day, GameObject parent)
    {
        GameObject item = Child("CheckinDay" + day, parent);
        item.AddComponent<Animation>();
        item.AddComponent<Button>();
        Text stars = Label("Day" + day + "Stars", item);
        stars.text = "+" + RewardsServer.CheckinStars;
        Text title = Label("Day" + day, item);
        title.text = "Day " + day;
        Wire(item.AddComponent<StatusItemCheckIn>(), "_fram", Picture("Frame", item), "_star", Picture("StarIcon", item),
            "_line", Picture("Line", item), "_checked", Picture("Checked" + day, item), "_amountStar", stars, "_textTitle", title);
        return item;
    }

    private static GameObject Notice(GameObject parent)
    {
        GameObject notice = Panel("Notification", parent);
        Wire(notice.AddComponent<NotificationController>(), "_title", Label("NoticeTitle", notice),
            "_content", Label("NoticeContent", notice), "_note", Label("NoticeNote", notice));
        return notice;
    }

    private static Transform Star<T>(string name, GameObject parent) where T : Component, new()
    {
        GameObject star = Child(name, parent);
        star.AddComponent<Animation>();
        star.AddComponent<T>();
        return star.transform;
    }

    private static GameObject Child(string name, GameObject parent)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    private static GameObject Panel(string name, GameObject parent)
    {
        GameObject panel = Child(name, parent);
        // Inactive from the start, so Program's printout and taps skip the panel and everything
        // under it until a script activates it.
        panel.SetActive(false);
        return panel;
    }

    private static Text Label(string name, GameObject parent)
    {
        return Child(name, parent).AddComponent<Text>();
    }

    private static Image Picture(string name, GameObject parent)
    {
        Image image = Child(name, parent).AddComponent<Image>();
        image.sprite = Blank;
        return image;
    }

    /// <summary>Sets the component's serialized fields, as the scene file would: name, value, ...</summary>
    private static void Wire(Component component, params object[] fields)
    {
        // fields alternates name and value, so it needs an even count with each name at an even
        // index; Wire(x, "_a", a, "_b", b) sets _a, then _b.
        for (int i = 0; i < fields.Length; i += 2)
        {
            // NonPublic finds the private [SerializeField] fields declared on the component's own
            // class; a private field of a base class is not returned by this lookup.
            FieldInfo field = component.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // A name that matches no field leaves field null, and this call then throws. The value
            // must also be assignable to the field's type, or SetValue throws.
            field.SetValue(component, fields[i + 1]);
        }
    }
}
