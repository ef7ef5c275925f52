/*
 * Loads the quest rows into a static list of QuestData and finds a quest by id with a linear scan.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestTable : Lorneren.DataTable
{
    private const string tableName = "Quests";

    static List<QuestData> s_datas = new List<QuestData>();
    public static List<QuestData> Datas
    {
        get { return s_datas; }
    }

    public QuestTable()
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
            // The list is not cleared here, so a second load appends any rows not already present.
            for (int i = 0; i < datas.Count; i++)
            {
                QuestData data = new QuestData(datas[i]);

                if (Datas.Contains(data) == false)
                {
                    Datas.Add(data);
                }
            }
        }
    }

    /// <summary>
    /// Returns the first row with the id, or null when none has it.
    /// </summary>
    public static QuestData GetData(int id)
    {
        for (int i = 0; i < Datas.Count; ++i)
            if (Datas[i].id == id)
                return Datas[i];

        return null;
    }

}
