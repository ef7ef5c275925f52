/*
 * Holds the player level rows in a static list rebuilt from the "PlayerLevels" table. GetData
 * scans for the row whose id matches and returns null if none does.
 */
using System.Collections.Generic;
using UnityEngine;
using Lorneren;

public class PlayerLevelTable : DataTable
{   
    private const string tableName = "PlayerLevels";

    // -- 프로퍼티 -- //
    public static List<PlayerLevelData> Datas { get { return s_datas; } }
    private static List<PlayerLevelData> s_datas = new List<PlayerLevelData>();

    /// <summary>
    /// 데이터 로드
    /// </summary>
    public void loadDatas()
    {
        LoadLocalFile(tableName, true);
    }

    public override void InsertData(List<JSONObject> datas)
    {
        if (datas != null)
        {
            // Cleared first so each load replaces the previous rows.
            Datas.Clear();
            for (int i = 0; i < datas.Count; i++)
            {
                PlayerLevelData data = new PlayerLevelData(datas[i]);

                if (!Datas.Contains(data))
                {
                    Datas.Add(data);
                }
            }
        }
    }

    /// <summary>
    /// ID로 데이터를 찾는다.
    /// </summary>
    public static PlayerLevelData GetData(int id)
    {
        for (int i = 0; i < Datas.Count; i++)
        {
            if (Datas[i].id == id) return Datas[i];
        }

        return null;
    }
}
