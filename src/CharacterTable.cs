/*
 * Loads the Characters table into a static list of CharacterData shared across instances.
 * InsertData clears the list and rebuilds it from the JSON rows, and leaves it intact when given
 * null. GetData scans for the first entry with the given id and returns null when none matches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterTable : Lorneren.DataTable {

	const string tableName = "Characters";	
	static List<CharacterData> s_datas = new List<CharacterData>();
	
	public CharacterTable () { }
    public static List<CharacterData> Datas { get { return s_datas; } }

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
				CharacterData data = new CharacterData(datas[i]);
				if (!Datas.Contains(data))
					Datas.Add (data);
			}
		}
	}
	
    public static CharacterData GetData(int id)
	{
		for (int i = 0; i < Datas.Count; ++i) {
			if(Datas[i].id == id)
				return Datas[i];
		}
		return null;
	}
}
