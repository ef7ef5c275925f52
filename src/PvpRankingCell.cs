/*
 * Shows one PvP ranking row and, when clicked, opens that player's info popup, first loading their
 * decks from the server if they are not yet present.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvpRankingCell : RHMonoBehaviour
{
    public UISprite m_bgSprite;
    public PvpRankUI m_rankUI;

    /// <summary>
    /// Set only by the index-based Show; the direct-value Show leaves it as it was, so a click acts
    /// on the rank last stored here.
    /// </summary>
    PvpRank m_pvpRank;

    public void Show( int index, PvpRank pvpRank )
    {
        m_pvpRank = pvpRank;

        if (m_bgSprite)
        {
            // The background shows on even indices only, e.g. rows 0, 2 and 4.
            m_bgSprite.enabled = 0 == (index % 2);
        }

        if( pvpRank ) {
            if( m_rankUI ) {
                m_rankUI.Show( pvpRank.Rank, pvpRank.Nickname, pvpRank.Score );
            }
        } else {
            if( m_rankUI ) {
                m_rankUI.Hide();
            }
        }
    }

    public void Show( bool isVisibleBG, int rank, string nickname, int score )
    {
        if (m_bgSprite)
        {
            m_bgSprite.enabled = isVisibleBG;
        }

        if( m_rankUI ) {
            m_rankUI.Show( rank, nickname, score );
        }
    }

    public void onClick()
    {
        if (m_pvpRank)
        {
            // Decks are fetched on demand by uid. Every check on the response must pass, including
            // success being true and result holding pvpInfo, or no popup is shown.
            if (null == m_pvpRank.Decks)
            {
                Dictionary<string, object> paramDic = new Dictionary<string, object>();
                paramDic.Add("uid", m_pvpRank.uid);
                MRWWW.instance.Send(Config.URL_GET_PVPINFO, paramDic, delegate (bool success, JSONObject json) {
                    if (success && null != json && null != json.Get("success") && json.GetBoolean("success") && null != json.Get("result"))
                    {
                        JSONObject resultJson = json.GetJSONObject("result");
                        if (null != resultJson && null != resultJson.Get("pvpInfo"))
                        {
                            // SetDecks gets the pvpInfo string before the popup opens.
                            m_pvpRank.SetDecks(resultJson.GetString("pvpInfo"));
                            PopupUI.ShowPopup(PopupType.PvpUserInfoPopup, new PvpUserInfoPopupData(m_pvpRank));
                        }
                    }
                });
            }
            else
            {
                PopupUI.ShowPopup(PopupType.PvpUserInfoPopup, new PvpUserInfoPopupData(m_pvpRank));
            }
        }
    }

}
