using UnityEngine;
using System;
using System.Collections.Generic;

public class BuffManager : DH_Singleton<BuffManager>
{
    BuffList m_buffList;
    Dictionary<UpgradeTab, List<Buff>> m_tabs = new Dictionary<UpgradeTab, List<Buff>>();

    // remaining seconds of the ad buffs (speed up, double gold, quick merge), kept while away from the Game scene
    double[] m_remainSecs;

    /// <summary>
    /// Lets callers test an instance directly in an if statement.
    /// </summary>
    public static implicit operator bool(BuffManager manager)
    {
        return manager != null;
    }

    BuffList Buffs
    {
        get
        {
            if (m_buffList == null)
                LoadBuffDatas();
            return m_buffList;
        }
    }

    /// <summary>
    /// Rebuilds the per-tab index. Buffs without Data are left out of every tab.
    /// </summary>
    public void LoadBuffDatas()
    {
        m_buffList = new BuffList(PlayerPrefs.GetString(Config.SAVE_BUFF_KEY, string.Empty));

        m_tabs.Clear();
        foreach (Buff buff in m_buffList.Buffs.Values)
        {
            if (!buff.Data)
                continue;
            if (!m_tabs.ContainsKey(buff.Data.UpgradeTab))
                m_tabs.Add(buff.Data.UpgradeTab, new List<Buff>());
            m_tabs[buff.Data.UpgradeTab].Add(buff);
        }
    }

    public void SaveBuffDatas()
    {
        PlayerPrefs.SetString(Config.SAVE_BUFF_KEY, Buffs.GetJsonSaveData());
    }

    public string GetJsonSaveData()
    {
        return Buffs.GetJsonSaveData();
    }

    public Buff GetBuff(SkillType type)
    {
        return Buffs.GetBuff(type);
    }

    public List<Buff> GetBuffList(UpgradeTab tab)
    {
        List<Buff> list;
        // Reading Buffs first loads the index on first use. A copy is returned, so callers can
        // change it without touching the index.
        if (Buffs != null && m_tabs.TryGetValue(tab, out list))
            return new List<Buff>(list);
        return new List<Buff>();
    }

    // leaving the Game scene: the ad buffs stop running
    public void SetBuffRemainTime()
    {
        MRUser user = DH_Singleton<MRUser>.Instance;
        // Order is speed up, double gold, quick merge; AdFinishBuffTime reads by these indexes.
        m_remainSecs = new double[]
        {
            remainSec(user.SpeedUpEndTime),
            remainSec(user.DoubleGoldBuffEndTime),
            remainSec(user.QuickMergeEndTime),
        };
    }

    // back to the Game scene: the ad buffs go on for the time they had left
    public void AdFinishBuffTime()
    {
        // Null when nothing was stored or it was already restored, so each SetBuffRemainTime is
        // restored only once.
        if (m_remainSecs == null)
            return;

        MRUser user = DH_Singleton<MRUser>.Instance;
        restoreEndTime(Config.SAVE_SPEED_UP_KEY, m_remainSecs[0]);
        restoreEndTime(Config.SAVE_DOUBLE_GOLD_BUFF_KEY, m_remainSecs[1]);
        restoreEndTime(Config.SAVE_QUICK_MERGE_KEY, m_remainSecs[2]);
        user.LoadSpeedUpTime();
        user.LoadDoubleGoldBuffTime();
        user.LoadQuickMergeTime();
        m_remainSecs = null;
    }

    double remainSec(DateTime endTime)
    {
        // An ended buff gives 0, never a negative value.
        return Math.Max(0, (endTime - DateTime.Now).TotalSeconds);
    }

    // written as MRUser saves it, for MRUser (and the Game scene's LoadDatas) to read back
    void restoreEndTime(string key, double sec)
    {
        // A buff with no time left keeps its saved end time, which is already past.
        if (0 < sec)
            PlayerPrefs.SetString(key, DateTime.Now.AddSeconds(sec).ToString());
    }
}
