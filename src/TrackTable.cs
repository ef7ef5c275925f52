/*
 * Loads the track rows into a static list. A track can be found by id, or the first track that
 * belongs to a given team can be found.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackTable : Lorneren.DataTable
{
    private const string tableName = "Tracks";

    static List<TrackData> s_datas = new List<TrackData>();
    public static List<TrackData> Datas
    {
        get
        {
            return s_datas;
        }
    }

    public TrackTable()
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
            // Each load replaces all earlier tracks.
            Datas.Clear();
            for (int i = 0; i < datas.Count; i++)
            {
                TrackData data = new TrackData(datas[i]);

                if (Datas.Contains(data) == false)
                {
                    Datas.Add(data);
                }
            }
        }
    }

    /// <summary>
    /// Returns the first track with the id, or null.
    /// </summary>
    public static TrackData GetData(int id)
    {
        for (int i = 0; i < Datas.Count; ++i)
            if (Datas[i].id == id)
                return Datas[i];

        return null;
    }

    /// <summary>
    /// Only the first track with the team id, in table order, is returned. Other tracks of the same
    /// team are never reached. Returns null when none match.
    /// </summary>
    public static TrackData GetDataWithTeamID(int teamID)
    {
        for (int i = 0; i < Datas.Count; ++i)
        {
            if (Datas[i].TeamID == teamID)
            {
                return Datas[i];
            }
        }
        return null;
    }
}
