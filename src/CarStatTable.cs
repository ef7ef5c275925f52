/*
 * Loads the CarStats table into a static list of CarStatData that every instance shares.
 * InsertData appends one entity per JSON row without clearing the list, so loading twice keeps the
 * first set as well. GetData returns the first entry with a matching id, or null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CarStatTable : Lorneren.DataTable
{
	const string tableName = "CarStats";
    static List<CarStatData> s_datas = new List<CarStatData>();
	
	public CarStatTable() { }
    public static List<CarStatData> Datas { get { return s_datas; } }

	public void loadDatas()
	{
		LoadLocalFile(tableName, true);
	}
	
	public override void InsertData(List<JSONObject> datas)
	{
		if (datas != null)
		{
			for (int i = 0; i < datas.Count; ++i)
			{
                CarStatData data = new CarStatData(datas[i]);
				if (!Datas.Contains(data))
					Datas.Add(data);
			}
		}
	}
	
    public static CarStatData GetData(int id)
	{
		for (int i = 0; i < Datas.Count; ++i) {
			if(Datas[i].id == id)
				return Datas[i];
		}
		return null;
	}
}
