/*
 * Loads the skill rows into a static list of SkillData and finds a skill by id with a linear scan.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillTable : Lorneren.DataTable {
    private const string tableName = "Skills";

    static List<SkillData> s_datas = new List<SkillData>();
    public static List<SkillData> Datas
    {
        get
        {
            return s_datas;
        }
    }

    public SkillTable()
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
            // Each load replaces all earlier rows instead of appending to them.
            Datas.Clear();
            for (int i = 0; i < datas.Count; i++)
            {
                SkillData data = new SkillData(datas[i]);

                if (Datas.Contains(data) == false)
                {
                    Datas.Add(data);
                }
            }
        }
    }

    /// <summary>
    /// Returns the first skill with the id, or null when none matches.
    /// </summary>
    public static SkillData GetData(int id)
    {
        for (int i = 0; i < Datas.Count; ++i)
            if (Datas[i].id == id)
                return Datas[i];

        return null;
    }
}
