/*
 * Holds FAQ rows in a static list filled from the "Faq" table, with lookup by id through a linear
 * scan.
 */
using System.Collections.Generic;
using UnityEngine;
using Lorneren;

public class FaqTable : DataTable
{   
    private const string tableName = "Faq";

    // -- 프로퍼티 -- //
    public static List<FaqData> Datas { get { return s_datas; } }
    private static List<FaqData> s_datas = new List<FaqData>();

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
            // This table does not clear the list first, so each InsertData call adds new rows to
            // those already held, skipping any that Contains reports as present.
            for (int i = 0; i < datas.Count; i++)
            {
                FaqData c = new FaqData(datas[i]);

                if (!Datas.Contains(c))
                {
                    Datas.Add(c);
                }
            }
        }
    }

    /// <summary>
    /// ID로 데이터를 찾는다.
    /// </summary>
    public static FaqData GetData(int id)
    {
        for (int i = 0; i < Datas.Count; i++)
        {
            if (Datas[i].id == id) return Datas[i];
        }

        return null;
    }
}
