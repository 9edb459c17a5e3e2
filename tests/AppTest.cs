/*
 * Gives each test its own RewardsServer and its own empty temporary data folder, since xUnit
 * builds a new class instance per test. Both are kept across every Launch within one test, so a
 * relaunch finds the server account and the database the previous run left. Launch clears Host and
 * the app's static singletons, runs Scenes.Start and then Host.Settle. Tap and Click also end with
 * Host.Settle before the test reads any state. The other helpers look objects up by name in
 * Host.Objects, read Text labels, reach non-public fields by reflection and post requests as a
 * second device would. Dispose resets the host and shuts the server down.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the app as the start does, through Scenes' builders, against a rewards server stand-in of
/// its own and a fresh persistent data folder.
/// </summary>
public abstract class AppTest : IDisposable
{
    protected const string Device = "device-test";
    protected readonly RewardsServer Server = new RewardsServer();
    /// <summary>
    /// The folder is created once per test instance and passed to every Launch, which is what lets
    /// a second Launch read the rows the first one stored.
    /// </summary>
    private readonly string _dataDir = Directory.CreateTempSubdirectory("rewards-test").FullName;

    /// <summary>Starts the app as a new process would: no objects, no static state kept.</summary>
    protected void Launch(params string[] installedPackages)
    {
        Host.Reset();
        // Static fields outlive Host.Reset. Clearing the ad singleton, its created flag and the
        // store controller and extension provider makes a relaunch build them anew instead of
        // reusing the previous run's objects.
        GameMasterAds.Instance = null;
        SetStatic(typeof(GameMasterAds), "created", false);
        SetStatic(typeof(IAPManager), "m_StoreController", null);
        SetStatic(typeof(IAPManager), "m_StoreExtensionProvider", null);
        Scenes.Start(Server, _dataDir, Device, installedPackages);
        Host.Settle();
    }

    protected Account Account
    {
        get { return Server.Account(Device); }
    }

    protected static long Now
    {
        get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
    }

    protected Player Row
    {
        get { return new DataService(StringUtils.DbName).GetPlayerInfo(); }
    }

    protected static void Tap(Action handler)
    {
        handler();
        Host.Settle();
    }

    protected static T Find<T>()
    {
        return Host.Find<T>();
    }

    protected static GameObject Object(string name, int pick = 1)
    {
        // The pick is 1-based in Host.Objects order, so pick 2 skips the first match. First throws
        // when fewer than pick objects carry the name.
        return Host.Objects.Where(o => o.name == name).Skip(pick - 1).First();
    }

    protected static string Label(string name, int pick = 1)
    {
        return Object(name, pick).GetComponent<Text>().text;
    }

    protected static void Click(string name, int pick = 1)
    {
        Tap(() => Object(name, pick).GetComponent<Button>().onClick.Invoke());
    }

    protected static T Field<T>(object target, string name)
    {
        // This only finds instance fields that are not public. A wrong name returns null from
        // GetField, and the GetValue call then throws NullReferenceException.
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    /// <summary>Another device's own call to the server, as the app makes it.</summary>
    protected string Post(string path, string token, params (string, string)[] form)
    {
        using HttpClient client = new HttpClient();
        HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, "http://" + Server.Address + "/api/" + path);
        request.Headers.Add("H-Offer-token", token);
        request.Content = new FormUrlEncodedContent(form.Select(f => new System.Collections.Generic.KeyValuePair<string, string>(f.Item1, f.Item2)));
        // The call blocks on the synchronous Send and on Result, so the server has handled the
        // request before the test goes on.
        return client.Send(request).Content.ReadAsStringAsync().Result;
    }

    private static void SetStatic(Type type, string name, object value)
    {
        type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
    }

    /// <summary>
    /// Host is reset before the server is disposed, and again by the next test's Launch.
    /// </summary>
    public void Dispose()
    {
        Host.Reset();
        Server.Dispose();
    }
}
