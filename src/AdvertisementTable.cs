/*
 * Keeps every loaded AdvertisementData in one static list shared across instances. loadDatas hands
 * the table name to the inherited loader. InsertData appends one entity per JSON row without
 * clearing earlier rows, and GetData returns the first entry whose id matches, or null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdvertisementTable : Lorneren.DataTable {

	const string tableName = "Advertisements";	
	static List<AdvertisementData> s_datas = new List<AdvertisementData>();
	
	public AdvertisementTable () { }
	public static List<AdvertisementData> Datas { get { return s_datas; } }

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
				AdvertisementData data = new AdvertisementData(datas[i]);
				if (!Datas.Contains(data))
					Datas.Add (data);
			}
		}
	}
	
	public static AdvertisementData GetData(int id)
	{
		for (int i = 0; i < Datas.Count; ++i) {
			if(Datas[i].id == id)
				return Datas[i];
		}
		return null;
	}
	
}
