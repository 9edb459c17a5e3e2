/*
 * SQLite4Unity3d table of named settings, each with a string and an integer value.
 */
using UnityEngine;
using SQLite4Unity3d;
public class Settings {
    public Settings() { }
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }
    public string Name { get; set; }
    public string ValueString { get; set; }
    public int ValueInt { get; set; }
}
