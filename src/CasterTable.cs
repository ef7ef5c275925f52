/*
 * Loads the Casters table into a static list of CasterData and picks entries by id, or at random
 * for a trigger type. InsertData appends rows without clearing the list first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CasterTable : Lorneren.DataTable {
    const string tableName = "Casters";
    static List<CasterData> s_datas = new List<CasterData>();
	
	public CasterTable () { }
    public static List<CasterData> Datas { get { return s_datas; } }

	public void loadDatas()
	{
		LoadLocalFile(tableName, true);
	}
	
	public override void InsertData(List<JSONObject> datas)
	{
		if (datas != null)
		{
			for(int i = 0; i < datas.Count; ++i)
			{
                CasterData data = new CasterData(datas[i]);
				if (!Datas.Contains(data))
					Datas.Add(data);
			}
		}
	}
	
    public static CasterData GetData(int id)
	{
		for (int i = 0; i < Datas.Count; ++i) {
			if(Datas[i].id == id)
				return Datas[i];
		}
		return null;
	}

    /// <summary>
    /// Collects every caster with the given trigger type and picks one uniformly. Random.Range with
    /// int arguments excludes its upper bound, so it returns 0 to Count-1. With no match the method
    /// returns null.
    /// </summary>
    public static CasterData RandomData(CasterTiriggerType type)
    {
        List<CasterData> casters = new List<CasterData>();

        for (int i = 0; i < Datas.Count; ++i)
        {
            if (Datas[i].CasterTiriggerType == type)
            {
                casters.Add(Datas[i]);
            }
        }

        if (0 < casters.Count)
        {
            return casters[UnityEngine.Random.Range(0, casters.Count)];
        }
        
        return null;
    }
}
