/*
 * Shows the offline reward when the popup starts. It reads the time since the player quit, gets
 * the reward amount from MRUser.OnOfflineReward and formats both. If the offline reward buff is
 * active, a formula line shows the time, capped at the maximum reward hours, together with the
 * gold per second and the buff percentage. Watching a rewarded video adds the gold and closes the
 * popup.
 */
using System;
using UnityEngine;

public class OfflineRewardPopup : PopupUI {
    public UILabel m_timeLabel;
    public UILabel m_rewardLabel;
	public UILabel m_offlineRewardFormulaLabel;

    private int m_rewardGold;

    void Start()
    {
        TimeSpan distance = DH_Singleton<MRUser>.Instance.GetQuitTimeDistance();
        m_rewardGold = DH_Singleton<MRUser>.Instance.OnOfflineReward();

        float time = (float)distance.TotalSeconds;
        string timeText = string.Empty;

        // Spans over one hour use hours, minutes and seconds, so 3725 s gives 1, 2 and 5. Shorter
        // spans show only minutes and seconds, so 125 s gives 2 and 5.
        if (1 < distance.TotalHours)
        {
            timeText = string.Format(LangPack.Get("TextFormat_HHMMSS"), (int)Mathf.Floor(time / 3600), (int)Mathf.Floor(time % 3600 / 60), (int)Mathf.Floor(time % 3600 % 60));
        }
        else
        {
            timeText = string.Format(LangPack.Get("TextFormat_MMSS"), (int)Mathf.Floor(time % 3600 / 60), (int)Mathf.Floor(time % 3600 % 60));
        }

        if (m_timeLabel)
        {
            m_timeLabel.text = string.Format("{0} {1}", LangPack.Get("OfflineTime"), timeText);
        }

        if (m_rewardLabel)
        {
            m_rewardLabel.text = string.Format("{0:#,##0}", m_rewardGold);
        }

		Buff buff = DH_Singleton<BuffManager>.Instance.GetBuff (SkillType.OfflineRewardRateUp);

        if (buff)
		{
            if (Config.CONST_MAX_OFFLINE_REWARD_HOUR < distance.TotalHours)
            {
                // Only the displayed time is capped here. The gold amount was already computed by
                // OnOfflineReward.
                timeText = string.Format(LangPack.Get("TextFormat_HHMMSS"), Config.CONST_MAX_OFFLINE_REWARD_HOUR, 0, 0);
            }

            if (m_offlineRewardFormulaLabel) {
                // Gold per second is shown as at least 1, and the rate is Value times ViewRate, so
                // a Value of 0.5 and a ViewRate of 100 show 50%.
                m_offlineRewardFormulaLabel.text = string.Format("{0} x {1:0.####}G x {2}%", timeText, Mathf.Max(1, DH_Singleton<MRUser>.Instance.HighGoldPerSec),
                    buff.Value * buff.Data.ViewRate);
            }
        }
    }

    public void onClickAD() {
        UI_Singleton<AdvertisementManager>.Instance.ShowRewardBasedVideo(5, (bool success) =>
        {
            if (success)
            {
                DH_Singleton<RecordManager>.Instance.Add(RecordType.WatchAD, 1);
                // Gold is added only when the video reports success. On failure the popup stays
                // open.
                Wealth.Instance.AddGold(m_rewardGold);

                HideUI();
            }
        });
    }
}
