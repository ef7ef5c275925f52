/*
 * Victory screen for a PvP match. The data carries the lap time, the score before and after, and
 * the winning streak. SetPopupInfo formats the lap time, animates the trophy change and shows the
 * win badge count. When the streak is above 1, it also enlarges the background and shows the
 * streak bonus. The buttons exit to the game scene, retry through the OK handling, open the
 * rankings, or open a FAQ entry.
 */
using UnityEngine;

public class PvpResultWinPopupData : PopupData
{
    /// <summary>
    /// Lap time in seconds; the minute split below divides it by 60.
    /// </summary>
    public float LapTime { get; protected set; }
    public int preScore { get; protected set; }
    public int currentScore { get; protected set; }
    public int winningStreak { get; protected set; }

    public PvpResultWinPopupData(float lapTime, int preScore, int currentScore, int winningStreak)
    {
        LapTime = lapTime;
        this.preScore = preScore;
        this.currentScore = currentScore;
        this.winningStreak = winningStreak;
    }
}

public class PvpResultWinPopup : PopupUI
{
    public UISprite m_bgSprite;
    public UILabel m_recordLabel;
    public UILabel m_nightmareLabel;
    public PvpTrophyUI m_pvpTrophyUI;

    [Header("Winning Streak")]
    public GameObject m_winningStreakObject;
    public UILabel m_winningStreakTextLabel;
    public UILabel m_winningStreakValueLabel;

    /// <summary>
    /// Background heights used without the streak section (MinHeight) and with it (MaxHeight).
    /// </summary>
    [Header("Height")]
    public int MinHeight;
    public int MaxHeight;

    public override void SetPopupInfo(PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "vs_result_win");

        PvpResultWinPopupData pvpResultWinPopupData = popupData as PvpResultWinPopupData;
        if (pvpResultWinPopupData)
        {
            if (m_recordLabel)
            {
                // Times over one minute show minutes and seconds, so 75.5 gives 01:15.500. Shorter
                // times show seconds only, so 42.25 gives 42.250.
                if(pvpResultWinPopupData.LapTime / 60.0f > 1)
                    m_recordLabel.text = string.Format("{0:00}:{1:00.000}", (int)(pvpResultWinPopupData.LapTime / 60.0f), pvpResultWinPopupData.LapTime % 60.0f);
                else
                    m_recordLabel.text = string.Format("{0:00.000}", pvpResultWinPopupData.LapTime % 60.0f);
            }
            if (m_pvpTrophyUI)
            {
                m_pvpTrophyUI.Show(pvpResultWinPopupData.preScore, pvpResultWinPopupData.currentScore);
            }
            if (m_nightmareLabel)
            {
                m_nightmareLabel.text = string.Format("{0}", ConfigTable.PvpRewardNightmareTeamBadgeWin);
            }

            if (m_bgSprite)
            {
                // A streak of 1 or less uses MinHeight and hides the streak section below.
                m_bgSprite.height = pvpResultWinPopupData.winningStreak > 1 ? MaxHeight : MinHeight;
            }

            if (m_winningStreakObject)
            {
                m_winningStreakObject.SetActive(pvpResultWinPopupData.winningStreak > 1);
            }

            if (pvpResultWinPopupData.winningStreak > 1)
            {
                if (m_winningStreakTextLabel)
                {
                    m_winningStreakTextLabel.text = string.Format(LangPack.Get("PvpWinningStreakDesc"), pvpResultWinPopupData.winningStreak);
                }
                if (m_winningStreakValueLabel)
                {
                    // The bonus is (min(cap, streak) - 1) times the badge per win. With a cap of 5
                    // and 10 badges per win, a streak of 3 shows 20, and a streak of 8 is capped
                    // and shows 40.
                    m_winningStreakValueLabel.text = string.Format("{0}", (Mathf.Min(ConfigTable.PvpMaxWinningStreakRewardCount, pvpResultWinPopupData.winningStreak) - 1) * ConfigTable.PvpWinningStreakRewardBadge);
                }
            }
        }

        base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
    }

    public override void Refresh()
    {
        base.Refresh();
    }

    public void onClickExit()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
        SceneTransitionManager.TransitionGameScene();
    }

    public void onClickRetry()
    {
        OnClickOK();
    }

    public void onClickRanking()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
        MRUtil.ShowPvpRankingPopup();
    }

    public void onClickInfo()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
        FaqDetailPopupData popupData = new FaqDetailPopupData(FaqTable.GetData(27));
        PopupUI.ShowPopup(PopupType.FaqDetailPopup, popupData);
    }
}
