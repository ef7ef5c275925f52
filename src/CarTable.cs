/*
 * Loads the Cars table into a static list of CarData and answers lookups on it: by id, by garage
 * type plus collection flag, and as rare-car chains. The chain map is built from the list on first
 * use and kept in a second static field.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CarTable : Lorneren.DataTable {
	
	const string tableName = "Cars";	
	static List<CarData> s_datas = new List<CarData>();
    static Dictionary<int, List<int>> m_rareCarFlowDict = new Dictionary<int, List<int>>();
	
	public CarTable () { }
	public static List<CarData> Datas { get { return s_datas; } }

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
				CarData data = new CarData(datas[i]);
				if (!Datas.Contains(data))
					Datas.Add (data);
			}
		}
	}
	
	public static CarData GetData(int id)
	{
		for (int i = 0; i < Datas.Count; ++i) {
			if(Datas[i].id == id)
				return Datas[i];
		}
		return null;
	}

	/// <summary>
	/// Both conditions must match, so passing false returns only cars hidden from the collection.
	/// </summary>
	public static List<CarData> GetDataWithGarageType(GarageType type, bool collectView)
	{
		List<CarData> res = new List<CarData>();

		for (int i = 0; i < Datas.Count; ++i) {
			if(Datas[i].Type == type && Datas[i].CollectView == collectView)
				res.Add(Datas[i]);
		}

		return res;
	}

    /// <summary>
    /// Maps each collectible rare car to itself, followed by every car reached through NextID. If
    /// car 10 links to 11, 11 links to 12, and 12's NextID matches no car, the entry maps 10 to
    /// [10, 11, 12]. The map is filled only while it is empty, so a later InsertData does not
    /// rebuild it.
    /// </summary>
    public static Dictionary<int, List<int>> GetRareCarFlow()
    {
        if (0 >= m_rareCarFlowDict.Count)
        {
            for (int i = 0; i < Datas.Count; ++i)
            {
                if (Datas[i].Type == GarageType.Rare
                    && Datas[i].CollectView)
                {
                    List<int> carIDs = new List<int>();
                    carIDs.Add(Datas[i].id);

                    for (var data = GetData(Datas[i].NextID); data != null; data = GetData(data.NextID))
                    {
                        carIDs.Add(data.id);
                    }

                    m_rareCarFlowDict.Add(Datas[i].id, carIDs);
                }
            }
        }

        return m_rareCarFlowDict;
    }
}
