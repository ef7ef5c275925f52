/*
 * Extends HttpManager with JSON callback delegate types and static settings; the shown
 * declarations hold no logic.
 */
using System;
using UnityEngine;

public class JSON : HttpManager
{
    private static bool userDummyData;
    public static bool useEncrypt = true;
    public delegate void CallbackJSON(HttpStatus httpStatus, JSONObject data);
    public static Action<CallbackJSON> retryFunction = null;
    public delegate void CallbackJSONDetail(HttpStatus status, string text, string url, CallbackJSON callback);
}
