/*
 * Serializable error reply that MenuPresenter parses from failed responses, with a numeric code
 * and a numeric message.
 */
using UnityEngine;

[System.Serializable]
public class Error {
    public int code;
    public int error_message;
}
