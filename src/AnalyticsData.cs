/*
 * Records how often a keyed analytics event has fired and when, with a Type that decides whether
 * the event is still eligible. isValid judges eligibility from Count and the stored time, and Set
 * bumps the count and stamps the current local time. getSaveData writes the state that the
 * dictionary constructor reads back, with Time stored as a culture-formatted string.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AnalyticsData : Nullable
{
    #region SAVE
    public AnalyticsDateType Type;

    public AnalyticsData(AnalyticsDateType type, string name, int count)
    {
        Type = type;
        Key = name;
        Count = count;
        
        m_time = DateTime.Now;
    }

    public AnalyticsData(Dictionary<string, object> dict)
    {
        Type = Util.Parse<AnalyticsDateType>( dict["Type"].ToString() );
        Key = dict["Key"].ToString();
        Count = (int)(long.Parse(dict["Count"].ToString()));
        // If the stored time string fails to parse, TryParse leaves m_time at DateTime.MinValue.
        DateTime.TryParse(dict["Time"].ToString(), out m_time);
    }

    public string Key
    {
        get;
        protected set;
    }

    public int Count
    {
        get;
        protected set;
    }

    private DateTime m_time = DateTime.MinValue;
    public DateTime Time
    {
        get
        {
            return m_time;
        }
    }

    public bool isValid
    {
        get
        {
            // A One event is valid only until its first Set, while Count is still zero or less.
            if (Type == AnalyticsDateType.One)
                return 0 >= Count;

            // Compares today's midnight with the full last time, so a Daily event becomes valid
            // again once the date has changed.
            if (Type == AnalyticsDateType.Daily)
                return DateTime.Now.Date > Time;

            if (Type == AnalyticsDateType.DailyCount)            
                return true;

            return false;
        }
    }

    public void Set()
    {
        // DailyCount restarts at 1 on the first Set of a new day: a count of 4 from yesterday
        // becomes 1, while a second Set today makes it 2.
        if (Type == AnalyticsDateType.DailyCount && m_time.Date < DateTime.Now.Date)
        {
            Count = 1;
        }
        else
        {            
            Count++;
        }

        m_time = DateTime.Now;
    }

    public Dictionary<string, object> getSaveData()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Key", Key);
        data.Add("Count", Count);
        data.Add("Time", Time.ToString());
        data.Add("Type", Type.ToString());

        return data;
    }
    #endregion
}
