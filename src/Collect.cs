/*
 * Tracks a collection entry's accumulated value and whether its reward has been taken. The flag is
 * saved as OnReward 1 or 0 and loads back as true only for 1. OnReward only sets the flag and
 * grants nothing itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class Collect : Nullable
{
    public Collect(int id, long value)
    {
        ID = id;
        Value = value;
        IsGainReward = false;
    }

	public Collect(Dictionary<string, object> dict)
	{
        ID = (int)(long.Parse(dict["ID"].ToString()));
        Value = (long.Parse(dict["Value"].ToString()));
        IsGainReward = 1 == (int)(long.Parse(dict["OnReward"].ToString()));
    }


    #region SAVE
    public int ID
    {
        get;
        protected set;
    }

    public long Value
    {
        get;
        protected set;
    }

    public bool IsGainReward
    {
        get;
        protected set;
    }

    public Dictionary<string, object> getSaveData()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("ID", ID);
        data.Add("Value", Value);
        data.Add("OnReward", IsGainReward ? 1 : 0);

        return data;
    }
    #endregion

    #region FUNCTION
    public void Add(long v)
    {
        // Adds v as given, so a negative v lowers the value and no bound applies.
        Value += v;
    }

	public void OnReward()
	{
        IsGainReward = true;
    }   
    #endregion

    #region EVENT
    #endregion
}
