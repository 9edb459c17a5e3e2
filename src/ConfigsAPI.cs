/*
 * Wrapper object for the settings reply, because JsonUtility cannot parse a bare top-level JSON
 * array.
 */
using UnityEngine;
[System.Serializable]
public class ConfigsAPI {
    public Config [] config;
}
