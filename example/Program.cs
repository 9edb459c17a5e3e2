using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: plays the host's part. It loads MainMenu, then reads one tap a line from standard
/// input: a public button handler's name, a Button's object name (with a number to pick one of
/// several), Name=text to type into a Text, Escape, or Banner to tap the ad banner. After each line it runs frames until the
/// requests and animations settle and prints the scene, its labels and what was opened or copied.
/// Environment: ANDROID_ID, INSTALLED_PACKAGES (comma-separated), DATA_DIR.
/// </summary>
public static class Program
{
    public static void Main()
    {
        string dataDir = Environment.GetEnvironmentVariable("DATA_DIR") ?? Directory.CreateTempSubdirectory("rewards-app").FullName;
        string androidId = Environment.GetEnvironmentVariable("ANDROID_ID") ?? "device-0001";
        string packages = Environment.GetEnvironmentVariable("INSTALLED_PACKAGES") ?? "com.example.notes";
        using RewardsServer server = new RewardsServer();
        Scenes.Start(server, dataDir, androidId, packages.Split(',', StringSplitOptions.RemoveEmptyEntries));
        Host.Settle();
        Print();
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line);
            Tap(line.Trim());
            Host.Settle();
            Print();
        }
    }

    private static void Tap(string line)
    {
        string[] words = line.Split(' ');
        int pick = words.Length > 1 && int.TryParse(words[1], out int n) ? n : 1;
        GameObject[] live = Host.Objects.Where(o => o.activeInHierarchy).ToArray();
        if (line == "Escape")
        {
            Host.PressKey(KeyCode.Escape);
        }
        else if (line == "Banner")
        {
            GoogleMobileAds.Api.BannerView.Last?.Click();
        }
        else if (line.Contains('='))
        {
            Text text = live.Where(o => o.name == line.Split('=')[0]).Select(o => o.GetComponent<Text>()).FirstOrDefault(t => t != null);
            if (text != null)
            {
                text.text = line.Substring(line.IndexOf('=') + 1);
            }
        }
        else if (live.Where(o => o.name == words[0] && o.GetComponent<Button>() != null).Skip(pick - 1).FirstOrDefault() is GameObject button)
        {
            button.GetComponent<Button>().onClick.Invoke();
        }
        else
        {
            // The topmost panel answers first: objects are searched from the last created.
            foreach (MonoBehaviour component in Enumerable.Reverse(live).SelectMany(o => o.GetComponents<MonoBehaviour>()))
            {
                MethodInfo handler = component.GetType().GetMethod(words[0], BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
                if (handler != null)
                {
                    handler.Invoke(component, null);
                    return;
                }
            }
            Console.WriteLine("nothing answers " + line);
        }
    }

    private static void Print()
    {
        Console.WriteLine("scene: " + Host.ActiveScene);
        foreach (Text text in Host.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Text>()).Where(t => t != null && t.text.Length > 0))
        {
            Console.WriteLine("  " + text.gameObject.name + ": " + text.text + (text.color.a < 255 ? " (dimmed)" : string.Empty));
        }
        foreach (string url in Host.OpenedUrls)
        {
            Console.WriteLine("opened: " + url);
        }
        Host.OpenedUrls.Clear();
        if (GUIUtility.systemCopyBuffer.Length > 0)
        {
            Console.WriteLine("copied: " + GUIUtility.systemCopyBuffer);
            GUIUtility.systemCopyBuffer = string.Empty;
        }
        if (Host.QuitRequested)
        {
            Console.WriteLine("quit");
        }
    }
}
