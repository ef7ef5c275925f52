/*
 * Loads the BaseTrack table into a static list shared by all instances. InsertData empties the
 * list before wrapping each JSON row, so each load replaces the previous set, while a null row
 * list leaves it untouched. GetData finds an entry by id or returns null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BaseTrackTable : Lorneren.DataTable {

	const string tableName = "BaseTrack";	
	static List<BaseTrackData> s_datas = new List<BaseTrackData>();
	
	public BaseTrackTable () { }

	public static List<BaseTrackData> Datas { get { return s_datas; } }
	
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
				BaseTrackData data = new BaseTrackData(datas[i]);
				if (!Datas.Contains(data))
					Datas.Add (data);
			}
		}
	}
	
	public static BaseTrackData GetData(int id)
	{
		for (int i = 0; i < Datas.Count; ++i) {
			if(Datas[i].id == id)
				return Datas[i];
		}
		return null;
	}
}
