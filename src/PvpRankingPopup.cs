/*
 * Shows the PVP leaderboard in a recycling list whose count and rows come from PvpManager's
 * ranking, plus a separate cell for the player's own rank. Start wires the list callbacks and
 * fills the own-rank cell. It also schedules scrollAlign 0.1 seconds later to update the panel
 * anchors and pull the scroll view back within its bounds.
 */
using UnityEngine;
using System.Collections;using System.Collections.Generic;

public class PvpRankingPopup : PopupUI {

    public CUIListView m_ListView;
    private List<PvpRank> m_data;
    public PvpRankingCell m_myRankCell;
    public UIScrollView m_scrollView;

    //callback
    public void OnUpdateItem(int index, GameObject go)
    {
        PvpRankingCell _cell = go.GetComponent<PvpRankingCell>();
        if (_cell != null)
        {
            // List rows are zero-based but GetRanking takes a one-based rank, so row 0 shows rank
            // 1.
            _cell.Show(index, DH_Singleton<PvpManager>.Instance.GetRanking(index + 1));
        }
    }

    public int OnGetItemCount()
    {
        return DH_Singleton<PvpManager>.Instance.Ranking.Count;
    }

    //init data
    // Use this for initialization
    void Start()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "wheel_out");

        if (m_ListView != null)
        {
            m_ListView.OnUpdateItem = OnUpdateItem;
            m_ListView.OnGetItemCount = OnGetItemCount;
            m_ListView.Init();
        }

        if (m_myRankCell) {
            if (DH_Singleton<PvpManager>.Instance.MyPvpRank) {
                m_myRankCell.Show(0, DH_Singleton<PvpManager>.Instance.MyPvpRank);
			} else {
				// When MyPvpRank is not set, the cell is built from the player's nickname and
				// PvpManager.PVP_SCORE instead.
				m_myRankCell.Show(true, 0, DH_Singleton<MRUser>.Instance.Nickname, PvpManager.PVP_SCORE);
            }
        }

        this.Invoke("scrollAlign", 0.1f);
    }

    /// <summary>
    /// Invoke calls this method by its string name, so renaming it would silently stop the
    /// alignment.
    /// </summary>
    private void scrollAlign() {
        if (m_scrollView)
        {
            m_scrollView.panel.UpdateAnchors();
            m_scrollView.RestrictWithinBounds(false, false, true);
        }
    }
    
    public void onClickRewardInfo()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main");
        PopupUI.ShowPopup(PopupType.PvpRankingRewardInfoPopup);
    }
}
