/*
 * Builds a message record from a JSON object, reading its id, text lines, sender, reward, expiry
 * and accepted flag in the constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Message : Nullable {
    public Message (JSONObject json) {
        id = json.GetInt("id");
        texts = json.GetStringList("text");
        sender = json.GetString("sender");
        RewardResult = new RewardResult (json);
        string[] expireTimeStr = json.GetString ("expireTime").Split ('/');
        // Exactly four slash-separated fields are read as days, hours, minutes and seconds, so
        // "1/2/30/0" gives 1 day 2 h 30 min; any other count leaves expireTime at zero.
        if (expireTimeStr.Length == 4) {
            int[] ets = new int[expireTimeStr.Length];
            for (int i = 0; i < expireTimeStr.Length; ++i) {
                int num = 0;
                // A field that fails to parse counts as 0.
                int.TryParse (expireTimeStr [i], out num);
                ets [i] = num;
            }
            expireTime = new TimeSpan (ets [0], ets [1], ets [2], ets [3]);
        }
        accepted = json.GetBoolean ("accepted");
    }
    public int id { get; protected set; }

    public List<string> texts { get; protected set; }

    public string sender { get; protected set; }

    public RewardResult RewardResult { get; protected set; }

    public TimeSpan expireTime { get; protected set; }

    public bool accepted { get; protected set; }
}
