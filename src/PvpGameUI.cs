/*
 * Drives the PvP race overlay: the play-time clock, a two-second match intro, and the two player
 * status panels. ShowMatchAnimation plays the intro tweens and then calls the caller's callback
 * once finishMatchAnimation runs. The deck setters fill both the intro panels and the in-race
 * panels. The lap, selection and winner setters then update the in-race panels while the race
 * runs.
 */
using System.Collections.Generic;

using UnityEngine;

public class PvpGameUI : UI_Singleton<PvpGameUI> {
    public UILabel m_playTimeLabel;
    public GameObject m_blackCoverObject;

    [Header("Match Animation")]
    public PvpPlayInfoUI m_matchAnimationMyPlayerInfoUI;
    public PvpPlayInfoUI m_matchAnimationEnemyPlayerInfoUI;
    public GameObject m_matchAnimationObject;
    public UITweener[] m_matchAnimationTweeners;

    [Header("Player Status UI")]
    public PvpPlayInfoUI m_myPlayerInfoUI;
    public PvpPlayInfoUI m_enemyPlayerInfoUI;

    [Header("UI Control")]
    public UITweener[] m_uiControlTweener;

    private System.Action m_matchAnimationFinishedCallback;

    /// <summary>
    /// -1 means no leader yet, so the first SetWinner call always plays the impact sound;
    /// afterwards 1 is mine and 0 is the enemy's.
    /// </summary>
    int m_preWinner = -1;

    public void Show()
    {
        for(int i = 0; i < m_uiControlTweener.Length; i++)
        {
            m_uiControlTweener[i].PlayForward();
        }
    }

    public void Hide()
    {
        for (int i = 0; i < m_uiControlTweener.Length; i++)
        {
            m_uiControlTweener[i].PlayReverse();
        }

        if(m_myPlayerInfoUI)
        {
            m_myPlayerInfoUI.Hide();
        }

        if (m_enemyPlayerInfoUI)
        {
            m_enemyPlayerInfoUI.Hide();
        }
    }

    public void SetPlayTime(float time)
    {
        if(m_playTimeLabel)
        {
            // Above one minute, minutes are added: 75.5 seconds shows "01:15.500", while 42.25
            // shows "42.250".
            if (time / 60f > 1f)
            {
                m_playTimeLabel.text = string.Format("{0:00}:{1:00.000}", (int)(time / 60), time % 60);
            }
            else
            {
                m_playTimeLabel.text = string.Format("{0:00.000}", time % 60);
            }            
        }
    }

    public void ClearPlayerTime()
    {
        if(m_playTimeLabel)
        {
            m_playTimeLabel.text = "00.000";
        }
    }

	public void ShowMatchAnimation(System.Action finishCallback)
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "merge_start");

        if (m_blackCoverObject)
        {
            m_blackCoverObject.SetActive(true);
        }

        // The callback is kept until finishMatchAnimation fires it.
        m_matchAnimationFinishedCallback = finishCallback;

        if(m_matchAnimationObject)
        {
            m_matchAnimationObject.SetActive(true);
        }

        for(int i = 0; i < m_matchAnimationTweeners.Length; i++)
        {
            m_matchAnimationTweeners[i].ResetToBeginning();
            m_matchAnimationTweeners[i].PlayForward();
        }

        // The intro is closed by this timed call two seconds later, not by the tweeners finishing.
        Invoke("finishMatchAnimation", 2f);
    }

    void finishMatchAnimation()
    {
        for (int i = 0; i < m_matchAnimationTweeners.Length; i++)
        {            
            m_matchAnimationTweeners[i].PlayReverse();
        }

        // Cancels any still-pending scheduled call, so the callback does not fire a second time.
        if(IsInvoking("finishMatchAnimation"))
        {
            CancelInvoke("finishMatchAnimation");
        }

        if (m_blackCoverObject)
        {
            m_blackCoverObject.SetActive(false);
        }

        if(m_matchAnimationFinishedCallback != null)
        {
            m_matchAnimationFinishedCallback();
        }
    }

    public void SetMyDeck(Dictionary<int, Car> deck, TeamBuff teamBuff)
    {
        if (m_matchAnimationMyPlayerInfoUI)
        {
            // My side always uses the stored user nickname and the current PvP score.
            m_matchAnimationMyPlayerInfoUI.Set(deck, MRUser.Instance.Nickname, PvpManager.PVP_SCORE);            
        }

        if (m_myPlayerInfoUI)
        {
            m_myPlayerInfoUI.Set(deck, MRUser.Instance.Nickname, PvpManager.PVP_SCORE);
            m_myPlayerInfoUI.SetTeamBuff(teamBuff);
        }
    }

    public void SetEnemyDeck(Dictionary<int, Car> deck, TeamBuff teamBuff, PvpUser enemy)
    {
        // When enemy evaluates false, no panel is touched and both keep their previous content.
        if(enemy)
        {
            if(m_matchAnimationEnemyPlayerInfoUI)
            {
                m_matchAnimationEnemyPlayerInfoUI.Set(deck, enemy.Nickname, enemy.Score);                
            }

            if (m_enemyPlayerInfoUI)
            {
                m_enemyPlayerInfoUI.Set(deck, enemy.Nickname, enemy.Score);
                m_enemyPlayerInfoUI.SetTeamBuff(teamBuff);
            }
        }
    }

    public void SetMyLap(int lap)
    {
        if(m_myPlayerInfoUI)
        {
            m_myPlayerInfoUI.SetLap(lap);
        }
    }

    public void SetEnemyLap(int lap)
    {
        if(m_enemyPlayerInfoUI)
        {
            m_enemyPlayerInfoUI.SetLap(lap);
        }
    }

    public void SetMySelectCar(int index)
    {
        if(m_myPlayerInfoUI)
        {
            m_myPlayerInfoUI.SetSelectIndex(index);
        }
    }

    public void SetEnemySelectCar(int index)
    {
        if(m_enemyPlayerInfoUI)
        {
            m_enemyPlayerInfoUI.SetSelectIndex(index);
        }
    }

    public void ShowPlayerStatsUI()
    {
        if(m_myPlayerInfoUI)
        {
            m_myPlayerInfoUI.Show();
        }

        if(m_enemyPlayerInfoUI)
        {
            m_enemyPlayerInfoUI.Show();
        }
    }

    public void SetWinner(bool my)
    {
        // The sound plays only when the leader changes, but both panels are rescaled on every
        // call.
        if(m_preWinner != (my?1:0))
        {
            m_preWinner = my?1:0;
            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "vs_impact");
        }

        if(m_myPlayerInfoUI)
        {
            m_myPlayerInfoUI.SetScale(my);
        }

        if(m_enemyPlayerInfoUI)
        {
            m_enemyPlayerInfoUI.SetScale(!my);
        }
    }
}
