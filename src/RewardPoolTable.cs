/*
 * Loads the reward pool rows into a static list and finds a pool by id. Other tables read this
 * list, so it must be loaded before they look up pools.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardPoolTable : Lorneren.DataTable
{
    private const string tableName = "RewardPools";

    static List<RewardPoolData> s_datas = new List<RewardPoolData>();
    public static List<RewardPoolData> Datas
    {
        get
        {
            return s_datas;
        }
    }

    public RewardPoolTable()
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
            // Each load replaces every earlier row.
            Datas.Clear();
            for (int i = 0; i < datas.Count; i++)
            {
                RewardPoolData data = new RewardPoolData(datas[i]);

                if (Datas.Contains(data) == false)
                {
                    Datas.Add(data);
                }
            }
        }
    }

    /// <summary>
    /// Linear scan that returns the first pool with the id, or null.
    /// </summary>
    public static RewardPoolData GetData(int id)
    {
        for (int i = 0; i < Datas.Count; ++i)
            if (Datas[i].id == id)
                return Datas[i];

        return null;
    }
}
