/*
 * Shows the rewards for the player's new level. It plays level-up sounds, logs a Firebase event
 * for each level and labels the step from the previous level. One grid cell is created for gold,
 * one for diamonds when the level gives any, and one for each entry of the level's reward pool,
 * each with a growing delay. The grid is then laid out and shrunk when the count exceeds three.
 */
using UnityEngine;
using Firebase.Analytics;

public class PlayerLevelUPPopup : PopupUI {
    public ScrollViewGrid m_grid;
    public UILabel m_preLevelLabel;
    public UILabel m_currentLevelLabel;

    public override void SetPopupInfo(PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "levelup");
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "get");

        if (Config.IsFirebaseEnabled)
        {
            FirebaseAnalytics.LogEvent(string.Format("player_level_{0}", DH_Singleton<MRUser>.Instance.Level), "percent", 1.0);
        }

        if (m_preLevelLabel)
        {
            // Level is read as already raised, so the previous level shown is Level - 1, and the
            // table row looked up below belongs to the new level.
            m_preLevelLabel.text = string.Format("{0}", DH_Singleton<MRUser>.Instance.Level -1);
        }

        if (m_currentLevelLabel)
        {
            m_currentLevelLabel.text = string.Format("{0}", DH_Singleton<MRUser>.Instance.Level);
        }

        PlayerLevelData data = PlayerLevelTable.GetData(DH_Singleton<MRUser>.Instance.Level);
        if (data) {
            int count = 0;

            PlayerLevelUpCell cell = Util.CreateObject<PlayerLevelUpCell>(m_grid.cacheTransform, m_grid.scrollViewItem);
            if (cell) {
                // The gold cell is added whatever the value of RewardGold is.
                cell.Show(RewardType.Gold, 0, data.RewardGold, 0.2f);
            }

            count++;
            if (0 < data.RewardCash)
            {
                PlayerLevelUpCell cashCell = Util.CreateObject<PlayerLevelUpCell>(m_grid.cacheTransform, m_grid.scrollViewItem);
                if (cashCell)
                {
                    cashCell.Show(RewardType.Diamond, 0, data.RewardCash, 0.3f);
                }

                count++;
            }

            RewardPoolData rewardPoolData = RewardPoolTable.GetData(data.RewardPoolID);
            if (rewardPoolData) {
                // The three reward arrays are read at the same index, so they must be the same
                // length.
                for (int i = 0; i < rewardPoolData.RewardTypes.Length; i++) {
                    PlayerLevelUpCell rewardCell = Util.CreateObject<PlayerLevelUpCell>(m_grid.cacheTransform, m_grid.scrollViewItem);
                    if (rewardCell) {
                        // count goes up before Show. With gold and diamonds, the first pool cell
                        // therefore gets a delay of 0.2 + 0.1 x 3 = 0.5, and the next one gets
                        // 0.6.
                        count++;
                        rewardCell.Show(rewardPoolData.RewardTypes[i], rewardPoolData.RewardIDs[i], rewardPoolData.RewardValues[i], 0.2f + 0.1f * count);
                    }
                }
            }

            if (m_grid) {
                m_grid.reposition();

                // A count above three scales the grid to 0.8. For example, gold, diamonds and two
                // pool rewards give a count of 4.
                m_grid.cacheTransform.localScale = 3 < count ? 0.8f * Vector3.one : Vector3.one;
            }
        }

        base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
    }
}
