/*
 * Loads the shop rows into a static list. Rows can be found by id, or all rows of one menu type
 * can be collected in table order.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopTable : Lorneren.DataTable
{
    private const string tableName = "Shop";

    static List<ShopData> s_datas = new List<ShopData>();
    public static List<ShopData> Datas
    {
        get
        {
            return s_datas;
        }
    }

    public ShopTable()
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
            // The list is not cleared, so loading again only appends rows not already present.
            for (int i = 0; i < datas.Count; i++)
            {
                ShopData data = new ShopData(datas[i]);

                if (Datas.Contains(data) == false)
                {
                    Datas.Add(data);
                }
            }
        }
    }

    /// <summary>
    /// Returns the first entry with the id, or null.
    /// </summary>
    public static ShopData GetData(int id)
    {
        for (int i = 0; i < Datas.Count; ++i)
            if (Datas[i].id == id)
                return Datas[i];

        return null;
    }

    /// <summary>
    /// Builds a new list on each call, keeping the table order. It is empty rather than null when
    /// no entry has the type.
    /// </summary>
    public static List<ShopData> GetData(ShopMenuType type)
    {
        List<ShopData> subDatas = new List<ShopData>();
        for (int i = 0; i < Datas.Count; ++i)
            if (Datas[i].type == type)
                subDatas.Add(Datas[i]);

        return subDatas;
    }
}
