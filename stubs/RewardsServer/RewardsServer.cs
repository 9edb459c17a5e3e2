// A stand-in for the game's rewards server: accounts live in memory only, the server
// listens on loopback (127.0.0.1) only, and every answer is computed from the request.

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Web;

public class Account
{
    public int id;
    public string uuid;
    public int point, tt_point;
    public string code, msg;
    public int num_checkin_day, checkin_today, checkin_cancheck, status_account;
    public int num_click_reward, num_click_banner, num_click_full, num_click_addpoint;
    public int status_refer, exchange_point, first_login, view_hidden, point_ref, ratio_interstitial;

    [JsonIgnore] public long CreatedAt;
    [JsonIgnore] public int LastCheckinDay = -1;
    [JsonIgnore] public long WheelUntil;
    [JsonIgnore] public long KnifeHitUntil;
    [JsonIgnore] public List<Install> Installs = new List<Install>();
}

public class Install
{
    public int app_id, install_id, status;
    public long Start;
}

public class RewardsServer : IDisposable
{
    public const int VideoStars = 30;
    public const int CheckinStars = 50;
    public const int ReferralStars = 100;
    public const int StarsPerDollar = 1000;
    public const int WheelCooldownSeconds = 120;
    public const int KnifeHitCooldownSeconds = 300;
    public const int DaySeconds = 60;
    public const int ClickLimit = 3;
    public const int RatioInterstitial = 30;

    private static readonly (int Id, string Name, string Package, int Point, int Days)[] Offers =
    {
        (1, "Notes", "com.example.notes", 200, 1),
        (2, "Weather", "com.example.weather", 300, 2),
        (3, "Puzzle", "com.example.puzzle", 500, 3),
    };

    private static readonly (string Key, string Value)[] Settings =
    {
        ("ApplovinId", "standin-applovin-sdk-key"),
        ("AdmobAppId", "standin-admob-app"),
        ("AdmobBannerId", "standin-admob-banner"),
        ("AdmobInterstitialId", "standin-admob-interstitial"),
        ("AdmobRewardedId", "standin-admob-rewarded"),
    };

    private static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true };
    private static readonly object BadRequest = new { code = 400, error_message = 400 };

    private readonly object _lock = new object();
    private readonly Dictionary<string, Account> _accounts = new Dictionary<string, Account>();
    private readonly HttpListener _listener = new HttpListener();
    private int _nextAccountId;
    private int _nextInstallId;

    public RewardsServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Address = "127.0.0.1:" + port;
        _listener.Prefixes.Add("http://" + Address + "/");
        _listener.Start();
        new Thread(Loop) { IsBackground = true }.Start();
    }

    public string Address { get; }

    public Account Account(string uuid)
    {
        lock (_lock)
        {
            return uuid != null && _accounts.TryGetValue(uuid, out Account account) ? account : null;
        }
    }

    public void Dispose()
    {
        _listener.Close();
    }

    private static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

    private void Loop()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            ThreadPool.QueueUserWorkItem(_ => Serve(context));
        }
    }

    private void Serve(HttpListenerContext context)
    {
        try
        {
            HttpListenerRequest request = context.Request;
            NameValueCollection args = request.QueryString;
            if (request.HttpMethod == "POST")
            {
                using var reader = new StreamReader(request.InputStream, Encoding.UTF8);
                args = HttpUtility.ParseQueryString(reader.ReadToEnd());
            }
            int status;
            byte[] body;
            string type = "application/json";
            if (request.HttpMethod == "GET" && request.Url.AbsolutePath == "/icon.png")
            {
                (status, body, type) = (200, File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "icon.png")), "image/png");
            }
            else
            {
                lock (_lock)
                {
                    (int code, object answer) = Handle(request.HttpMethod, request.Url.AbsolutePath, request.Headers["H-Offer-token"], args);
                    status = code;
                    body = JsonSerializer.SerializeToUtf8Bytes(answer, answer.GetType(), Json);
                }
            }
            context.Response.StatusCode = status;
            context.Response.ContentType = type;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
        catch (Exception)
        {
            // The client left or the server was stopped mid-request: drop the connection.
            try { context.Response.Abort(); } catch (Exception) { }
        }
    }

    private (int, object) Handle(string method, string path, string token, NameValueCollection args)
    {
        string route = path.StartsWith("/api/") ? method + " " + path.Substring(5).TrimEnd('/') : "";
        long now = Now;
        if (route == "POST register")
        {
            return Present(Register(args["uuid"], now), now);
        }
        if (route == "GET config")
        {
            return (200, new { config = Settings.Select((c, i) => new { id = i + 1, int_value = 0, key_name = c.Key, string_value = c.Value }).ToArray() });
        }
        int installId = 0;
        bool known = route is "POST points" or "POST references" or "GET references" or "POST payouts"
            or "GET apps" or "POST apps" or "GET app/remove" or "GET minigame" or "POST addclick"
            || (route.StartsWith("POST apps/") && int.TryParse(route.Substring(10), out installId));
        if (!known)
        {
            return (404, new { code = 404, error_message = 404 });
        }
        Account account = token != null && _accounts.TryGetValue(token, out Account found) ? found : null;
        if (account == null)
        {
            return (401, new { code = 401, error_message = 401 });
        }
        switch (route)
        {
            case "POST points":
                AddPoints(account, args["type"], args["point"], now);
                return Present(account, now);
            case "POST references":
                return Refer(account, args["code"]) ? Present(account, now) : (400, BadRequest);
            case "GET references":
                Credit(account, account.point_ref);
                account.point_ref = 0;
                return Present(account, now);
            case "POST payouts":
                return Payout(account, args["money"]);
            case "GET apps":
                return (200, OfferList(account));
            case "POST apps":
                return RecordInstall(account, args["app_id"], now);
            case "GET app/remove":
                var ids = (args["list"] ?? "").Split(',').Select(s => int.TryParse(s, out int id) ? id : 0).ToList();
                account.Installs.RemoveAll(i => i.status == 0 && ids.Contains(i.app_id));
                return (200, OfferList(account));
            case "GET minigame":
                return (200, new
                {
                    time_countdown_wheel = Math.Max(0, account.WheelUntil - now),
                    time_countdown_knifehit = Math.Max(0, account.KnifeHitUntil - now),
                    time_full_wheel = WheelCooldownSeconds,
                    time_full_knifehit = KnifeHitCooldownSeconds,
                });
            case "POST addclick":
                account.num_click_reward++;
                bool over = account.num_click_reward > ClickLimit;
                return (200, new { process = over ? 1 : 0, msg = over ? "Too many ad clicks, rewards are paused." : "" });
            default:
                return FinishInstall(account, installId, now);
        }
    }

    private Account Register(string uuid, long now)
    {
        uuid ??= "";
        if (!_accounts.TryGetValue(uuid, out Account account))
        {
            account = new Account
            {
                id = ++_nextAccountId,
                uuid = uuid,
                code = NewCode(),
                msg = "",
                status_refer = 1,
                ratio_interstitial = RatioInterstitial,
                CreatedAt = now,
            };
            _accounts[uuid] = account;
        }
        return account;
    }

    private string NewCode()
    {
        const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        while (true)
        {
            string code = new string(Enumerable.Range(0, 6).Select(_ => chars[Random.Shared.Next(chars.Length)]).ToArray());
            if (!_accounts.Values.Any(a => a.code == code))
            {
                return code;
            }
        }
    }

    private static int Today(Account account, long now) => (int)((now - account.CreatedAt) / DaySeconds);

    private static (int, object) Present(Account account, long now)
    {
        int n = account.num_checkin_day;
        bool open = account.LastCheckinDay != Today(account, now);
        account.checkin_cancheck = open ? 1 : 0;
        account.checkin_today = open ? n % 7 + 1 : (n - 1) % 7 + 1;
        return (200, account);
    }

    private static void Credit(Account account, int stars)
    {
        account.point += stars;
        account.tt_point += stars;
    }

    private static void AddPoints(Account account, string type, string point, long now)
    {
        if (type == "1")
        {
            Credit(account, VideoStars);
        }
        else if (type == "5" && account.LastCheckinDay != Today(account, now))
        {
            Credit(account, CheckinStars);
            account.LastCheckinDay = Today(account, now);
            account.num_checkin_day++;
        }
        else if (type == "8" && now >= account.WheelUntil)
        {
            Credit(account, int.TryParse(point, out int stars) ? stars : 0);
            account.WheelUntil = now + WheelCooldownSeconds;
        }
    }

    /// <summary>False when no other account holds the code.</summary>
    private bool Refer(Account account, string code)
    {
        Account owner = _accounts.Values.FirstOrDefault(a => a != account && string.Equals(a.code, code, StringComparison.OrdinalIgnoreCase));
        if (owner != null && account.status_refer == 1)
        {
            Credit(account, ReferralStars);
            account.status_refer = 0;
            owner.point_ref += ReferralStars;
        }
        return owner != null;
    }

    private static (int, object) Payout(Account account, string money)
    {
        if (!decimal.TryParse(money, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal dollars)
            || dollars <= 0 || account.point < dollars * StarsPerDollar)
        {
            return (400, BadRequest);
        }
        account.point -= (int)(dollars * StarsPerDollar);
        return (200, new { code = 200, error_message = 0 });
    }

    private object[] OfferList(Account account) => Offers.Select(o => Offer(account, o.Id)).ToArray();

    private object Offer(Account account, int appId)
    {
        var o = Offers.First(x => x.Id == appId);
        Install install = account.Installs.FirstOrDefault(i => i.app_id == appId);
        return new
        {
            id = o.Id,
            name = o.Name,
            icon = "http://" + Address + "/icon.png",
            link_ggplay = "market://details?id=" + o.Package,
            package_name = o.Package,
            point = o.Point,
            num_day = o.Days,
            install_status = install == null ? -1 : install.status,
            install_id = install == null ? 0 : install.install_id,
            time_can_get = install == null ? 0 : install.Start + o.Days * DaySeconds,
        };
    }

    private (int, object) RecordInstall(Account account, string appId, long now)
    {
        if (!int.TryParse(appId, out int id) || !Offers.Any(o => o.Id == id))
        {
            return (400, BadRequest);
        }
        if (!account.Installs.Any(i => i.app_id == id))
        {
            account.Installs.Add(new Install { app_id = id, install_id = ++_nextInstallId, Start = now });
        }
        return (200, Offer(account, id));
    }

    private (int, object) FinishInstall(Account account, int installId, long now)
    {
        Install install = account.Installs.FirstOrDefault(i => i.install_id == installId);
        var offer = Offers.FirstOrDefault(o => o.Id == install?.app_id);
        if (install == null || install.status != 0 || now < install.Start + offer.Days * DaySeconds)
        {
            return (400, BadRequest);
        }
        install.status = 1;
        Credit(account, offer.Point);
        return Present(account, now);
    }
}
