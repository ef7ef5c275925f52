/*
 * Fills one row of a PvP ranking list with the rank, an icon for the top places, the nickname and
 * the trophy count.
 */
using UnityEngine;

public class PvpRankUI : RHMonoBehaviour {
    public UISprite m_iconSprite;
    public UILabel m_valueLabel;
    public AlignTools m_alignTools;
    public UILabel m_nickNameLabel;
    public UILabel m_trophyLabel;

    public void Show(int rank, string nickname, int trophy)
    {
        cacheGameObject.SetActive(true);

        if(m_iconSprite)
        {
            // Only ranks below 4 get an icon, named after the rank; rank 0 also falls in this
            // range.
            m_iconSprite.cachedGameObject.SetActive(4 > rank);
            if (4 > rank)
            {
                m_iconSprite.spriteName = string.Format("icon_pvp_ranking_{0}", rank);
            }            
        }

        if(m_valueLabel)
        {
            // Rank 0 shows a dash instead of a number.
            m_valueLabel.text = (0 == rank) ? "-" : string.Format("{0}", rank);
        }

        if(m_alignTools)
        {
            // Realigns after the rank text has changed width.
            m_alignTools.SetAllign();
        }

        if(m_nickNameLabel)
        {
            m_nickNameLabel.text = nickname;
        }

        if(m_trophyLabel)
        {
            // Adds group separators: 12345 shows as "12,345" in a culture that uses commas.
            m_trophyLabel.text = string.Format("{0:#,##0}", trophy);
        }
    }

    public void Hide()
    {
        cacheGameObject.SetActive(false);
    }
}
