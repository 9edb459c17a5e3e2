/*
 * Serializable countdown and full-duration times for the wheel and knifehit games.
 */
using UnityEngine;
[System.Serializable]
public class GameInfo {
    public int time_countdown_wheel;
    public int time_countdown_knifehit;
    public int time_full_wheel;
    public int time_full_knifehit;

}
