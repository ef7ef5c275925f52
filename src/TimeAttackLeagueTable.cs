/*
 * Loads the time attack league rows into a static list and finds a league by id. While loading, it
 * also remembers the league with the largest id as LastTimeAttackLeagueData.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeAttackLeagueTable : Lorneren.DataTable
{
    private const string tableName = "TimeAttackLeague";

    static List<TimeAttackLeagueData> s_datas = new List<TimeAttackLeagueData>();
    /// <summary>
    /// Set only by InsertData, and null until the first load.
    /// </summary>
    static TimeAttackLeagueData m_lastTimeAttackLeagueData = null;

    public static List<TimeAttackLeagueData> Datas
    {
        get
        {
            return s_datas;
        }
    }
    public static TimeAttackLeagueData LastTimeAttackLeagueData
    {
        get
        {
            return m_lastTimeAttackLeagueData;
        }
    }

    public TimeAttackLeagueTable()
    {

    }

    public void loadDatas()
    {
        LoadLocalFile(tableName);
    }

    public override void InsertData(List<JSONObject> datas)
    {
        if (datas != null)
        {
            Datas.Clear();
            // Reset together with the list, so a reload never keeps a league from the earlier
            // data.
            m_lastTimeAttackLeagueData = null;
            for (int i = 0; i < datas.Count; i++)
            {
                TimeAttackLeagueData data = new TimeAttackLeagueData(datas[i]);

                if (!Datas.Contains(data))
                {
                    Datas.Add(data);
                }

                // The largest id seen wins, even for a row that Contains skipped. Example: rows
                // with ids 3, 1 and 7 leave the league with id 7.
                if (!m_lastTimeAttackLeagueData || m_lastTimeAttackLeagueData.id < data.id)
                {
                    m_lastTimeAttackLeagueData = data;
                }
            }
        }
    }

    /// <summary>
    /// Returns the first league with the id, or null.
    /// </summary>
    public static TimeAttackLeagueData GetData(int id)
    {
        for (int i = 0; i < Datas.Count; ++i)
            if (Datas[i].id == id)
                return Datas[i];

        return null;
    }
}
