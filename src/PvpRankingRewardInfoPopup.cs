/*
 * Loads the reward-pool and ranking-reward tables, orders the ranking rewards by id, and fills one
 * cell per entry with its position, name and reward pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class PvpRankingRewardInfoPopup : PopupUI
{
    public PvpRankingInfoCell[] m_cells;

    void Start()
    {
        RewardPoolTable rewardPoolTable = new RewardPoolTable();
        rewardPoolTable.loadDatas();
        PvpRankingRewardTable pvpRankingRewardTable = new PvpRankingRewardTable();
        pvpRankingRewardTable.loadDatas();

        List<PvpRankingRewardData> list = PvpRankingRewardTable.Datas;

        // Sorts by id descending: ids 3, 1, 2 become 3, 2, 1, so the highest id goes into cell 0,
        // which is labelled 1.
        list.Sort((xx, yy) => 
        {
            if (xx.id < yy.id) return 1;
            else if (xx.id > yy.id) return -1;
            else return 0;
        });

        for (int i = 0; i < list.Count; i++)
        {
            m_cells[i].Show(i + 1, list[i].name, RewardPoolTable.GetData(list[i].RewardPoolID));
        }
    }
}
