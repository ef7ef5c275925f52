/*
 * Shows another player's PvP profile: their rank, nickname and score in the rank widget, and their
 * deck cars in slots keyed by deck index.
 */
using System.Collections.Generic;
using UnityEngine;

public class PvpUserInfoPopupData : PopupData
{
    public PvpRank PvpRank;

    public PvpUserInfoPopupData(PvpRank pvpRank)
    {
        this.PvpRank = pvpRank;
    }
}

public class PvpUserInfoPopup : PopupUI
{
    public PvpRankUI m_rankUI;
    public CarUI[] m_deckCarUIs;

    public override void SetPopupInfo(PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
    {
        PvpUserInfoPopupData pvpUserInfoPopupData = popupData as PvpUserInfoPopupData;
        // Both the data and its PvpRank must be present; otherwise only the base setup runs.
        if(pvpUserInfoPopupData && pvpUserInfoPopupData.PvpRank)
        {
            if (m_rankUI)
            {
                m_rankUI.Show(pvpUserInfoPopupData.PvpRank.Rank, pvpUserInfoPopupData.PvpRank.Nickname, pvpUserInfoPopupData.PvpRank.Score);
            }

            Dictionary<int, Car> list = pvpUserInfoPopupData.PvpRank.Decks;
            // Each slot i shows the deck entry with key i. A missing key leaves that slot
            // untouched, and keys at or beyond the slot count are ignored.
            for (int i = 0; i < m_deckCarUIs.Length; i++)
            {
                if (list.ContainsKey(i))
                {
                    m_deckCarUIs[i].Show(list[i]);
                }
            }
        }

        base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
    }
}
