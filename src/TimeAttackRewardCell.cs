/*
 * Shows one time-attack goal, with the goal time written as seconds ("45secs" for 45) and the
 * rewards from a reward pool.
 */
using UnityEngine;

public class TimeAttackRewardCell : MonoBehaviour {
    public UILabel m_descLabel;

    public RewardCell[] m_rewardCells;

    public UIGrid m_rewardGrid;

    public void Show(float goalSec, int rewardPoolID) {
        if (m_descLabel) {
            m_descLabel.text	= string.Format("{0}secs", goalSec);
        }

        RewardPoolData rewardPoolData	= RewardPoolTable.GetData(rewardPoolID);
        if (rewardPoolData) {
            // The type, id and value arrays are read at the same index. m_rewardCells needs at
            // least as many cells as the pool has rewards, and any extra cells keep their previous
            // state.
            for (int i = 0; i < rewardPoolData.RewardTypes.Length; i++) {
                m_rewardCells[i].Show( rewardPoolData.RewardTypes[i], rewardPoolData.RewardIDs[i], rewardPoolData.RewardValues[i] );
            }
        }
    }
}
