/*
 * Serializable record for one listed app: its store link, package name, point reward and install
 * tracking fields.
 */
using UnityEngine;
[System.Serializable]
public class Apps {
    public int id;
    public string name;
    public string icon;
    public string link_ggplay;
    public string package_name;
    public int point;
    public int num_day;
    public int install_status;
    public int install_id;
    public int time_can_get;

}
