/*
 * Shared database file name, server endpoint paths and string type codes. DbName is a compile-time
 * constant; the rest are static fields that any code can reassign at runtime.
 */
using UnityEngine;

public class StringUtils
{
    public const string DbName = "makemoney.db";
    public static string LOGIN_URL = "rewards-server.example/api/register";
    /// <summary>
    /// REWARDED_WATCH and REWARDED_GAME hold the same path, as do GET_APPS and POST_CHECKINSTALLED,
    /// and ADD_REFERCODE and GET_REFERCODE_FRIEND; editing one does not change its twin.
    /// </summary>
    public static string REWARDED_WATCH = "rewards-server.example/api/points";
    public static string ADD_REFERCODE = "rewards-server.example/api/references";
    public static string PAYOUT = "rewards-server.example/api/payouts";
    public static string TYPE_WATCHVIDEO = "1";
    public static string TYPE_CHECKIN = "5";
    public static string TYPE_PREFERCODE = "1001";
    public static string GET_APPS = "rewards-server.example/api/apps";
    public static string POST_CHECKINSTALLED = "rewards-server.example/api/apps";
    /// <summary>
    /// This ends with a slash and POST_REMOVE_APPS ends with a query key, so each is a complete
    /// request target only once a value is appended.
    /// </summary>
    public static string POST_REWARD_TASK = "rewards-server.example/api/apps/";
    public static string POST_REMOVE_APPS = "rewards-server.example/api/app/remove?list=";
    public static string TIME_GAMEMINI = "rewards-server.example/api/minigame";
    public static string REWARDED_GAME = "rewards-server.example/api/points";
    public static string GET_REFERCODE_FRIEND = "rewards-server.example/api/references";
    public static string ADD_CLICKED = "rewards-server.example/api/addclick";
    public static string SETTINGS = "rewards-server.example/api/config";
}
