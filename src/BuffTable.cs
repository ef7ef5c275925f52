/*
 * Loads the Buffs table into one static list of BuffData. InsertData clears the list and then
 * wraps each JSON row, so a reload replaces earlier buffs, while a null row list keeps them.
 * GetData scans linearly and returns the first id match or null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuffTable : Lorneren.DataTable {

	const string tableName = "Buffs";	
	static List<BuffData> s_datas = new List<BuffData>();
	
	public BuffTable () { }
	public static List<BuffData> Datas { get { return s_datas; } }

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
				BuffData data = new BuffData(datas[i]);
				if (!Datas.Contains(data))
					Datas.Add (data);
			}
		}
	}
	
	public static BuffData GetData(int id)
	{
		for (int i = 0; i < Datas.Count; ++i) {
			if(Datas[i].id == id)
				return Datas[i];
		}
		return null;
	}	
}
