using System.Collections.Generic;
using UnityEngine;
using Lorneren;

/// <summary>
/// Holds PvP NPC rows in a static list rebuilt from the "PvpNpc" table. GetData finds a row by id
/// with a linear scan and returns null if none matches.
/// </summary>
public class PvpNpcTable : DataTable
{   
    private const string tableName = "PvpNpc";

    // -- 프로퍼티 -- //
    public static List<PvpNpcData> Datas { get { return s_datas; } }
    private static List<PvpNpcData> s_datas = new List<PvpNpcData>();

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
            // Cleared before refilling so a reload replaces the earlier set.
            Datas.Clear();
            for (int i = 0; i < datas.Count; i++)
            {
                PvpNpcData pvpNpc = new PvpNpcData(datas[i]);

                if (!Datas.Contains(pvpNpc))
                {
                    Datas.Add(pvpNpc);
                }
            }
        }
    }

    /// <summary>
    /// ID로 데이터를 찾는다.
    /// </summary>
    public static PvpNpcData GetData(int id)
    {
        for (int i = 0; i < Datas.Count; i++)
        {
            if (Datas[i].id == id) return Datas[i];
        }

        return null;
    }
}
