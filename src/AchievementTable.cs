/*
 * Loads the Achievements table into a static list of AchievementData that every AchievementTable
 * instance shares. loadDatas passes the table name to the inherited LoadLocalFile. InsertData
 * wraps each JSON row and appends it without clearing the list, so a second call adds to the rows
 * already held. GetData scans the list for an id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementTable : Lorneren.DataTable {

	const string tableName = "Achievements";
	static List<AchievementData> s_datas = new List<AchievementData>();
	
	public AchievementTable () { }
	public static List<AchievementData> Datas { get { return s_datas; } }

	public void loadDatas()
	{
		LoadLocalFile (tableName, true);
	}

	public override void InsertData(List<JSONObject> datas)
	{
		if (datas != null)
		{
			for(int i = 0; i < datas.Count; ++i)
			{
				AchievementData data = new AchievementData (datas[i]);
				if (!Datas.Contains(data))
					Datas.Add (data);
			}
		}
	}

	public static AchievementData GetData(int id)
	{
		for (int i = 0; i < Datas.Count; ++i) {
			if(Datas[i].id == id)
				return Datas[i];
		}
		return null;
	}	
}
