/*
 * Defeat screen for a PvP match. It plays the lose sound, animates the trophy score from its
 * pre-match value to its post-match value, and shows the configured lose badge count. It offers
 * exit, retry and ranking buttons.
 */
using UnityEngine;

public class PvpResultFailPopupData : PopupData
{
    /// <summary>
    /// Scores before and after the match; they are set only by the constructor or by subclasses.
    /// </summary>
    public int preScore { get; protected set; }
    public int currentScore { get; protected set; }

    public PvpResultFailPopupData(int preScore, int currentScore)
    {
        this.preScore = preScore;
        this.currentScore = currentScore;
    }
}

public class PvpResultFailPopup : PopupUI
{
    public PvpTrophyUI m_pvpTrophyUI;
    public UILabel m_nightmareLabel;

    public override void SetPopupInfo(PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "vs_result_lose");

        PvpResultFailPopupData pvpResultFailPopupData = popupData as PvpResultFailPopupData;
        if(pvpResultFailPopupData)
        {
            if(m_pvpTrophyUI)
            {
                m_pvpTrophyUI.Show(pvpResultFailPopupData.preScore, pvpResultFailPopupData.currentScore);
            }
            if(m_nightmareLabel)
            {
                m_nightmareLabel.text = string.Format("{0}", ConfigTable.PvpRewardNightmareTeamBadgeLose);
            }
        }

        base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
    }

    public void onClickExit()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
        // Exit leaves by switching to the game scene rather than closing the popup.
        SceneTransitionManager.TransitionGameScene();
    }

    public void onClickRetry()
    {
        // Retry goes through the base OK handling, so its effect is whatever okAction the caller
        // supplied.
        OnClickOK();
    }

    public void onClickRanking()
    {
        MRUtil.ShowPvpRankingPopup();
    }
}
