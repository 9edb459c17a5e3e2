using System.IO;
using UnityEngine;

/// <summary>
/// The local SQLite database in the persistent data folder: the cached Player row and the
/// name/value Settings rows.
/// </summary>
public class DataService
{
    /// <summary>
    /// Settings read before the server's config first answers, shipped empty.
    /// </summary>
    private static readonly string[] SettingNames = { "ApplovinId", "AdmobAppId", "AdmobBannerId", "AdmobInterstitialId", "AdmobRewardedId" };

    private SQLiteConnection _connection;

    public DataService(string DatabaseName)
    {
        string dbPath = Path.Combine(Application.persistentDataPath, DatabaseName);
        _connection = new SQLiteConnection(dbPath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create);
        _connection.CreateTable<Player>();
        _connection.CreateTable<Settings>();
        if (GetPlayerInfo() == null)
        {
            _connection.Insert(new Player());
        }
        foreach (string name in SettingNames)
        {
            if (GetStringWithName(name) == null)
            {
                _connection.Insert(new Settings { Name = name, ValueString = string.Empty });
            }
        }
    }

    public Player GetPlayerInfo()
    {
        return _connection.Table<Player>().FirstOrDefault();
    }

    /// <summary>
    /// Copies the server's account fields into the Player row; the purchase flags stay.
    /// </summary>
    public Player UpdatePlayer(User user)
    {
        Player player = GetPlayerInfo();
        player.uuid = user.uuid;
        player.point = user.point;
        player.tt_point = user.tt_point;
        player.code = user.code;
        player.status_refer = user.status_refer;
        player.ratio_interstitial = user.ratio_interstitial;
        _connection.Update(player);
        return player;
    }

    public void UpdatePlayerNormal(Player player)
    {
        _connection.Update(player);
    }

    /// <summary>
    /// Stores the remote setting as the Settings row named key_name, replacing a row of that name.
    /// </summary>
    public void InsertOrReplace(Config config)
    {
        Settings settings = GetStringWithName(config.key_name);
        if (settings == null)
        {
            _connection.Insert(new Settings { Name = config.key_name, ValueString = config.string_value, ValueInt = config.int_value });
            return;
        }
        settings.ValueString = config.string_value;
        settings.ValueInt = config.int_value;
        _connection.Update(settings);
    }

    public Settings GetStringWithName(string name)
    {
        return _connection.Table<Settings>().Where(x => x.Name == name).FirstOrDefault();
    }
}
