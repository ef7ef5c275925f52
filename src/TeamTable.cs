/*
 * Loads the team rows into a static list. A team can be found by id, or every team flagged
 * isUpgrade can be collected in table order.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamTable : Lorneren.DataTable
{
    private const string tableName = "Teams";

    static List<TeamData> s_datas = new List<TeamData>();
    public static List<TeamData> Datas
    {
        get
        {
            return s_datas;
        }
    }

    public TeamTable()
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
            // Each load replaces all earlier teams.
            Datas.Clear();
            for (int i = 0; i < datas.Count; i++)
            {
                TeamData data = new TeamData(datas[i]);

                if (Datas.Contains(data) == false)
                {
                    Datas.Add(data);
                }
            }
        }
    }

    /// <summary>
    /// Returns the first team with the id, or null.
    /// </summary>
    public static TeamData GetData(int id)
    {
        for (int i = 0; i < Datas.Count; ++i)
            if (Datas[i].id == id)
                return Datas[i];

        return null;
    }

    /// <summary>
    /// Returns a new list holding the teams whose isUpgrade column was 1, in table order. The list
    /// is empty, not null, when there are none.
    /// </summary>
    public static List<TeamData> GetUpgradeDatas()
    {
        List<TeamData> upgradeDatas = new List<TeamData>();
        for (int i = 0; i < Datas.Count; ++i)
        {
            if (Datas[i].isUpgrade)
            {
                upgradeDatas.Add(Datas[i]);
            }
        }
        return upgradeDatas;
    }
}
