/*
 * Shows one row of the PvP ranking reward table: a rank icon for top places, a name, and the cash,
 * gem and badge amounts taken from a reward pool.
 */
using UnityEngine;

public class PvpRankingInfoCell : MonoBehaviour
{
    public UISprite m_bgSprite;
    public AlignTools m_rankAlignTools;
    public UISprite m_rankIconSprite;
    public UILabel m_nameLabel;

    [Header("Reward")]
    public GameObject m_cashObject;
    public UILabel m_cashValueLabel;
    public GameObject m_gemObject;
    public UILabel m_gemValueLabel;
    public GameObject m_nightmareBadgeObject;
    public UILabel m_nightmareBadgeValueLabel;

    public void Show(int rank, string name, RewardPoolData rewardData)
    {
        if (m_rankIconSprite)
        {
            // The icon shows only when rank is below 4, e.g. rank 2 uses icon_pvp_ranking_2; rank
            // 4 and above hides it.
            m_rankIconSprite.cachedGameObject.SetActive(4 > rank);
            if (4 > rank)
            {
                m_rankIconSprite.spriteName = string.Format("icon_pvp_ranking_{0}", rank);
            }
        }

        if (m_nameLabel)
        {
            m_nameLabel.text = name;
        }

        if (m_rankAlignTools)
        {
            // Realign after the icon visibility and name have changed.
            m_rankAlignTools.SetAllign();
        }

        if (rewardData)
        {
            // Diamond fills the cash slot, Gem the gem slot and TeamBadge the nightmare badge
            // slot; other types are ignored. If a type appears twice, the later amount is shown.
            // The loop only activates slots and does not hide any.
            for (int i = 0; i < rewardData.RewardTypes.Length; ++i)
            {
                if (RewardType.Diamond == rewardData.RewardTypes[i])
                {

                    if (m_cashObject)
                    {
                        m_cashObject.SetActive(true);
                    }
                    if (m_cashValueLabel)
                    {
                        // Amounts use thousands separators, e.g. 2500 shows as 2,500.
                        m_cashValueLabel.text = string.Format("{0:#,##0}", rewardData.RewardValues[i]);
                    }
                }
                else if (RewardType.Gem == rewardData.RewardTypes[i])
                {
                    if (m_gemObject)
                    {
                        m_gemObject.SetActive(true);
                    }
                    if (m_gemValueLabel)
                    {
                        m_gemValueLabel.text = string.Format("{0:#,##0}", rewardData.RewardValues[i]);
                    }
                }
                else if (RewardType.TeamBadge == rewardData.RewardTypes[i])
                {
                    if (m_nightmareBadgeObject)
                    {
                        m_nightmareBadgeObject.SetActive(true);
                    }
                    if (m_nightmareBadgeValueLabel)
                    {
                        m_nightmareBadgeValueLabel.text = string.Format("{0:#,##0}", rewardData.RewardValues[i]);
                    }
                }
            }
        }
    }
}
