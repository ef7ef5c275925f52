/*
 * Holds all item rows in a static list rebuilt from the "Items" table. GetData scans for a
 * matching id and returns null when none matches.
 */
using System.Collections.Generic;
using UnityEngine;
using Lorneren;

public class ItemTable : DataTable
{   
    private const string tableName = "Items";

    // -- 프로퍼티 -- //
    public static List<ItemData> Datas { get { return s_datas; } }
    private static List<ItemData> s_datas = new List<ItemData>();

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
            // Cleared before refilling so a reload does not keep old rows.
            Datas.Clear();
            for (int i = 0; i < datas.Count; i++)
            {
                ItemData data = new ItemData(datas[i]);

                if (!Datas.Contains(data))
                {
                    Datas.Add(data);
                }
            }
        }
    }

    /// <summary>
    /// ID로 데이터 찾는다
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static ItemData GetData(int id)
    {
        for (int i = 0; i < Datas.Count; i++)
        {
            if (Datas[i].id == id) return Datas[i];
        }

        return null;
    }
}
