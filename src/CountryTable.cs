/*
 * Keeps every country row in one static list rebuilt from the "Countrys" table and answers lookups
 * by id and by three-letter code with linear scans. CheckServiceEndCountry splits a
 * semicolon-separated string and may show a popup depending on the continent found for its third
 * field.
 */
using System.Collections.Generic;
using UnityEngine;
using Lorneren;

public class CountryTable : DataTable
{   
    private const string tableName = "Countrys";

    // -- 프로퍼티 -- //
    public static List<CountryData> Datas { get { return s_datas; } }
    private static List<CountryData> s_datas = new List<CountryData>();

    /// <summary>
    /// 데이터 로드
    /// </summary>
    public void loadDatas()
    {
        LoadLocalFile(tableName, true);
    }

    public override void InsertData(List<JSONObject> datas)
    {
        if (datas != null)
        {
            // The list is emptied before refilling, so a reload replaces rather than appends.
            Datas.Clear();
            for (int i = 0; i < datas.Count; i++)
            {
                CountryData cdata = new CountryData(datas[i]);

                if (!Datas.Contains(cdata))
                {
                    Datas.Add(cdata);
                }
            }
        }
    }

    /// <summary>
    /// ID로 데이터를 찾는다.
    /// </summary>
    public static CountryData GetData(int id)
    {
        for (int i = 0; i < Datas.Count; i++)
        {
            // Returns the first row with a matching id; null when none.
            if (Datas[i].id == id) return Datas[i];
        }

        return null;
    }

    /// <summary>
    /// key값으로 데이터를 찾아준다.
    /// </summary>
    public static ContinentCode GetContinentCode(string threeCode)
    {
        for (int i = 0; i < Datas.Count; i++)
        {
            if (Datas[i].ThreeCountryCode.Equals(threeCode))
            {
                return Datas[i].ContinentCode;
            }
        }

        // ContinentCode.None when no row has that three-letter code.
        return ContinentCode.None;
    }

    public static void CheckServiceEndCountry(string s)
    {
        // Needs at least three ';' fields. The popup shows when the table lists items[2] under AS,
        // unless items[2] is "KOR".
        if (s.Length > 1)
        {
            string[] items = s.Split(';');
            if (items.Length > 2) {
                ContinentCode continentCode = GetContinentCode(items[2]);
                if (continentCode == ContinentCode.AS && items[2] != "KOR") {
                    PopupUI.ShowPopup(PopupType.GameServiceEndNoticePopup);
                }
            }
        }
    }
}
