/*
 * Loads the CarBoxs table into a static list of CarBoxData that every instance shares. InsertData
 * clears the list before adding one entity per JSON row, so each load replaces the last. GetData
 * returns the first box with the given id, or null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CarBoxTable : Lorneren.DataTable {
	
	const string tableName = "CarBoxs";	
	static List<CarBoxData> s_datas = new List<CarBoxData>();
	
	public CarBoxTable () { }
    public static List<CarBoxData> Datas { get { return s_datas; } }

	public void loadDatas()
	{
		LoadLocalFile (tableName, true);
	}
	
	public override void InsertData(List<JSONObject> datas)
	{
		if (datas != null)
		{
            Datas.Clear();
			for(int i = 0; i < datas.Count; ++i)
			{
				CarBoxData data = new CarBoxData(datas[i]);
				if (!Datas.Contains(data))
					Datas.Add (data);
			}
		}
	}
	
    public static CarBoxData GetData(int id)
	{
		for (int i = 0; i < Datas.Count; ++i) {
			if(Datas[i].id == id)
				return Datas[i];
		}
		return null;
	}
}
