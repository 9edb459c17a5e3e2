/*
 * Serializable key/value setting that carries both an integer and a string value, as delivered
 * inside ConfigsAPI.
 */
using UnityEngine;

[System.Serializable]
public class Config {
    public int id;
    public int int_value;
    public string key_name;
    public string string_value;
}
