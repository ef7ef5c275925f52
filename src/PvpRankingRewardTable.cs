/*
 * Loads the PvP ranking reward rows into one static list and looks rows up either by id or by a
 * player's rank. InsertData rebuilds the list from the given JSON rows. GetData(rank, total) then
 * scans that list in order and returns the first row that matches. Ranks up to 100 match an
 * absolute range. Higher ranks are turned into a percentage of total and matched against
 * percentage rows.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// PVP 랭킹별 리워드 테이블
/// </summary>
public class PvpRankingRewardTable : Lorneren.DataTable
{
    private const string tableName = "PvpRankingReward";

    static List<PvpRankingRewardData> s_datas = new List<PvpRankingRewardData>();
    public static List<PvpRankingRewardData> Datas
    {
        get
        {
            return s_datas;
        }
    }

    public PvpRankingRewardTable()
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
            // Clearing first makes each load a full replacement of the table, not a merge with
            // earlier rows.
            Datas.Clear();
            for (int i = 0; i < datas.Count; i++)
            {
                PvpRankingRewardData data = new PvpRankingRewardData(datas[i]);

                // Contains skips a row equal to one already added, by whatever equality the entity
                // type defines.
                if (Datas.Contains(data) == false)
                {
                    Datas.Add(data);
                }
            }
        }
    }

    public static PvpRankingRewardData GetData(int id)
    {
        for (int i = 0; i < Datas.Count; ++i)
            if (Datas[i].id == id)
                return Datas[i];

        return null;
    }

    public static PvpRankingRewardData GetData(int rank, int total)
    {
        // Absolute ranks only match rows whose two operators are both None, with Ranks[0] <= rank
        // <= Ranks[1]. When ranges overlap, list order decides which row wins.
        if (rank <= 100)
        {
            for (int i = 0; i < Datas.Count; i++)
            {
                if (Datas[i].RankOperators[0] == RankOperator.None && Datas[i].RankOperators[1] == RankOperator.None
                    && Datas[i].Ranks[0] <= rank && Datas[i].Ranks[1] >= rank)
                {
                    return Datas[i];
                }
            }
        }
        else
        {
            // Example: rank 250 of total 1000 gives 25.0, which matches a Percent row with Ranks
            // 20 and 30.
            float percint = ((float)rank / total) * 100f;
            for (int i = 0; i < Datas.Count; i++)
            {
                if (Datas[i].RankOperators[1] == RankOperator.Percent && Datas[i].Ranks[0] <= percint && Datas[i].Ranks[1] >= percint)
                {
                    return Datas[i];
                }
            }
        }
        // Reached when no row matches, including when the list is empty.
        return null;
    }
}
