/*
 * One player's panel in a PvP race: car slots, nickname, trophies, lap counter, team buff and a
 * first/second place badge. Set fills the static data. Show resets the panel and plays its entry
 * tween. SetLap, SetSelectIndex and SetScale are then called as the race goes on.
 */
using System.Collections.Generic;

using UnityEngine;

public class PvpPlayInfoUI : RHMonoBehaviour {
    /// <summary>
    /// The leader is drawn at full size and the other player at 90 percent.
    /// </summary>
    public static Vector3 NORMAL_SCALE = Vector3.one * 0.9f;
    public static Vector3 WINNER_SCALE = Vector3.one;

    public CarUI[] m_carList;
    public UILabel m_trophyValueLabel;
    public UILabel m_nicknameLabel;
    public UILabel m_lapLabel;
    public UITweener m_tweener;
    public BuffThumbnailCell m_buffCell;

    [Header("Rank")]
    public GameObject m_rank1stObject;
    public GameObject m_rank2ndObject;

    /// <summary>
    /// Returns to the neutral state: normal size, no place badge, no car selected or marked.
    /// </summary>
    public void Reset()
    {
        cacheTransform.localScale = NORMAL_SCALE;

        if(m_rank1stObject)
        {
            m_rank1stObject.SetActive(false);
        }

        if(m_rank2ndObject)
        {
            m_rank2ndObject.SetActive(false);
        }

        for (int i = 0; i < m_carList.Length; i++)
        {
            m_carList[i].SetVisibleExtraObject(false);
            m_carList[i].Unselect();
        }
    }

    public void Show()
    {
        Reset();

        cacheGameObject.SetActive(true);

        if(m_tweener)
        {
            m_tweener.ResetToBeginning();
            m_tweener.PlayForward();
        }
    }

    public void Hide()
    {
        cacheGameObject.SetActive(false);
    }

    public void Set(Dictionary<int, Car> deck, string nickname, int trophy)
    {
        int index = 0;
        foreach(KeyValuePair<int, Car> kvp in deck)
        {
            // Slots are filled in the dictionary's enumeration order, and the deck may not hold
            // more entries than m_carList; slots past the deck's count keep what they showed
            // before.
            m_carList[index].Show(kvp.Value);
            ++index;
        }

        if(m_nicknameLabel)
        {
            m_nicknameLabel.text = nickname;
        }

        if(m_trophyValueLabel)
        {
            m_trophyValueLabel.text = string.Format("{0}", trophy);
        }
    }

    public void SetTeamBuff(TeamBuff teamBuff)
    {
        if(m_buffCell)
        {
            m_buffCell.Show(teamBuff);
        }
    }

    public void SetLap(int lap)
    {
        if(m_lapLabel)
        {
            m_lapLabel.text = string.Format("Lap {0}/{1}", lap, Config.CONST_MAX_PVP_TOTAL_GOAL);
        }
    }

    public void SetScale(bool win)
    {
        // The place badges follow the same flag, so exactly one shows when both objects exist.
        cacheTransform.localScale = win ? WINNER_SCALE : NORMAL_SCALE;

        if(m_rank1stObject)
        {
            m_rank1stObject.SetActive(win);
        }

        if(m_rank2ndObject)
        {
            m_rank2ndObject.SetActive(!win);
        }
    }

    public void SetSelectIndex(int index)
    {
        for (int i = 0; i < m_carList.Length; i++)
        {
            // Cars before the index get their extra object: with index 2, slots 0 and 1 show it
            // and slot 2 is selected. An index past the end selects nothing and marks every slot.
            m_carList[i].SetVisibleExtraObject((i < index));
            if (index == i)
            {
                m_carList[i].Select();
            }
            else
            {
                m_carList[i].Unselect();
            }
        }
    }
}
