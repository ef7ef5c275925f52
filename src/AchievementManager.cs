/*
 * Keeps the player's achievement list in step with the static achievement table and persists each
 * entry's progress to PlayerPrefs as one JSON array. loadAchievements must run before the other
 * methods, after the table is loaded. It either builds a fresh list from the table or restores
 * saved entries and appends table rows that have no saved match. Progress and reward calls change
 * entries in place, then save the whole list and refresh the badge display, so storage always
 * holds the full current list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;

public class AchievementManager : DH_Singleton<AchievementManager>
{
    /// <summary>
    /// Shared by every method here and exposed as-is through Datas, so callers see later changes.
    /// </summary>
    private List<Achievement> m_achievements = new List<Achievement>();

    public List<Achievement> Datas { get { return m_achievements; } }

    public void loadAchievements()
    {
        m_achievements.Clear();

        // First run: every table row becomes a new entry, and the list is saved at once so the key
        // exists next time.
        if (!PlayerPrefs.HasKey(Config.SAVE_ACHIEVEMENTS_KEY))
        {
            m_achievements.Clear();

            List<AchievementData> _data = AchievementTable.Datas;

            for (int i = 0; i < _data.Count; ++i)
            {
                m_achievements.Add(new Achievement(_data[i]));
            }

            saveAchievements();
        }
        else
        {
            m_achievements.Clear();
            string rawData = PlayerPrefs.GetString(Config.SAVE_ACHIEVEMENTS_KEY, string.Empty);
            if (0 < rawData.Length)
            {
                // Each array element is one entry's saved dictionary, as produced by getSaveData
                // in saveAchievements.
                List<object> data = Json.Deserialize(rawData) as List<object>;

                foreach (Dictionary<string, object> tmpData in data)
                {
                    m_achievements.Add(new Achievement(tmpData));
                }
            }

            // Rows added to the table after a save are appended here. Matching is by Type, so with
            // 10 saved entries and 12 table rows, only the 2 rows whose Type has no saved entry
            // are added.
            if (m_achievements.Count < AchievementTable.Datas.Count)
            {
                List<AchievementData> _data = AchievementTable.Datas;

                for (int j = 0; j < _data.Count; ++j)
                {
                    bool _finded = false;

                    for (int i = 0; i < m_achievements.Count; ++i)
                    {
                        if (m_achievements[i].Data.Type == _data[j].Type)
                        {
                            _finded = true;
                            break;
                        }
                    }

                    if (!_finded)
                        m_achievements.Add(new Achievement(_data[j]));
                }
            }
        }
    }
    public void saveAchievements()
    {
        List<Dictionary<string, object>> tmpData = new List<Dictionary<string, object>>();

        for (int i = 0; i < m_achievements.Count; ++i)
        {
            tmpData.Add(m_achievements[i].getSaveData());
        }

        string json = Json.Serialize(tmpData);
        PlayerPrefs.SetString(Config.SAVE_ACHIEVEMENTS_KEY, json);
    }

    public void AddAchievementValue(AchievementType type, int value, int targetID = 0)
    {
        for (int i = 0; i < m_achievements.Count; ++i)
        {
            if (m_achievements[i].Data.Type == type)
            {
                // A TargetID of zero or less accepts any targetID. A positive TargetID, say 7,
                // only counts calls made with targetID 7. Every matching entry is advanced, not
                // just the first.
                if (0 >= m_achievements[i].Data.TargetID || m_achievements[i].Data.TargetID == targetID)
                    m_achievements[i].AddValue(value);
            }
        }

        saveAchievements();
        UI_Singleton<BadgeManager>.Instance.Refresh();
    }

    public bool IsRewardAchievement()
    {
        for (int i = 0; i < m_achievements.Count; ++i)
        {
            if (m_achievements[i].status == Achievement.Status.Complete)
                return true;
        }
        return false;
    }

    public void OnAllRewardAchievements()
    {
        int reward_cash = 0;

        for (int i = 0; i < m_achievements.Count; ++i)
        {
            if (m_achievements[i].status == Achievement.Status.Complete)
                reward_cash += m_achievements[i].onAllReward();
        }

        // Progress is saved before the diamonds are granted and before the popup, which shows the
        // summed cash.
        DH_Singleton<AchievementManager>.Instance.saveAchievements();
        Wealth.Instance.AddDiamond(reward_cash);
        UI_Singleton<BadgeManager>.Instance.Refresh();

        RewardPopupData data = new RewardPopupData(LangPack.Get("RewardPopupAchievementDesc"), "quest_cash", string.Format("{0}", reward_cash), false);
        PopupUI.ShowPopup(PopupType.RewardPopup, data, null, null, true);
    }



}
