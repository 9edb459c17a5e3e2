/*
 * SQLite4Unity3d table row for the locally cached player. It holds an auto-incremented id, points,
 * referral code and status, purchase flags, and the interstitial ad percentage that
 * PaymentController reads.
 */
using UnityEngine;
using SQLite4Unity3d;

public class Player {
    public Player() { }
    [PrimaryKey, AutoIncrement]
    public int id { get; set; }
    public string uuid { get; set; }

    public int point { get; set; }

    public int tt_point { get; set; }
    public string code { get; set; }
    public int status_refer { get; set; }
    public int purchase_noads { get; set; }
    public int purchase_noads_morestar { get; set; }
    public int purchase_item1 { get; set; }
    public int purchase_item2 { get; set; }

    public int ratio_interstitial { get; set; }
}
