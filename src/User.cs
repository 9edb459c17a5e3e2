/*
 * JSON reply shape for the player account, parsed by MenuPresenter. CheckInController treats
 * checkin_today as a one-based day index and a checkin_cancheck of 1 as meaning today can be
 * claimed.
 */
using UnityEngine;
[System.Serializable]
public class User {
    public int id;
    public string uuid;
    public int point;
    public int tt_point;
    public string code;
    public string msg;
    public int num_checkin_day;
    public int checkin_today;
    public int checkin_cancheck;
    public int status_account;
    public int num_click_reward;
    public int num_click_banner;
    public int num_click_full;
    public int num_click_addpoint;
    public int status_refer;
    public int exchange_point;
    public int first_login;
    public int view_hidden;
    public int point_ref;
    public int ratio_interstitial;
}
