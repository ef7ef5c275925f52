/*
 * Shows what a purchase or reward draw produced. Team badge results fill the badge cells in order,
 * each with the icon for its badge ID. Gold, diamond and car box results each fill their single
 * dedicated cell. The background height, the badge row and the other-reward content then depend on
 * which kinds of result appeared. Finally, unused badge cells are hidden and the grid is laid out.
 */
using UnityEngine;
using System.Collections.Generic;

public class PurchaseResultPopupData : PopupData {
    public string title;
    public List<RewardResult> result;

    public PurchaseResultPopupData(string title, List<RewardResult> result)
    {
        this.title = title;
        this.result = result;
    }
}

public class PurchaseResultPopup : PopupUI {
	public UILabel m_titleLabel;
	public UILabel m_descLabel;
	public UISprite m_bgSprite;

	[Header("Reward")]
	public PurchaseResultCell m_goldCell;
	public PurchaseResultCell m_cashCell;
	public PurchaseResultCell m_rareCarBoxCell;
	public PurchaseResultCell[] m_teambadgeCells;
    public GameObject m_teamBadgeObject;
    public GameObject m_contentObject;
	public UIGrid m_grid;

    public override void SetPopupInfo(PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
	{
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "effect_fireworks");

        PurchaseResultPopupData data = popupData as PurchaseResultPopupData;
		if (data && data.result != null)
		{
			if (m_titleLabel) {
				m_titleLabel.text = data.title;
			}

            // Counts badge results. It serves as the next badge cell index, and afterwards as the
            // first cell to hide.
            int teambgeCount = 0;
            bool otherReward = false;

			for (int i = 0; i < data.result.Count; i++) {
				if (data.result [i].RewardType == RewardType.TeamBadge) {
					m_teambadgeCells [teambgeCount].Show (MRUtil.GetWealthIcon (WealthType.TeamBadge, data.result [i].ID), 
                        string.Format("{0:#,##0}", data.result [i].Value));
                    teambgeCount++;
				} else {
                    // Set for any result that is not a badge, including types that have no cell
                    // here.
                    otherReward = true;
                    if (data.result[i].RewardType == RewardType.Gold)
                    {
                        if (m_goldCell)
                        {
                            // When several results share this type, each one overwrites the cell,
                            // so only the last value stays visible.
                            m_goldCell.Show(string.Format("{0:#,##0}", data.result[i].Value));
                        }
                    }
                    else if (data.result[i].RewardType == RewardType.Diamond)
                    {
                        if (m_cashCell)
                        {
                            m_cashCell.Show(string.Format("{0:#,##0}", data.result[i].Value));
                        }
                    }
                    else if (data.result[i].RewardType == RewardType.CarBox)
                    {
                        if (m_rareCarBoxCell)
                        {
                            m_rareCarBoxCell.Show(string.Format("{0:#,##0}", data.result[i].Value));
                        }
                    }
				}
			}

			if (m_bgSprite) {
				// Height cases: badges only give 368, other rewards only give 506, and both give
				// 644. With no results at all neither branch matches, so 644 stays.
				int height = 644;
			
				if (0 < teambgeCount && !otherReward)
				{
					height = 368;
				}
				else if (otherReward && teambgeCount == 0)
				{
					height = 506;
				}
				
				m_bgSprite.height = height;
			}

            if (m_teamBadgeObject) {
                m_teamBadgeObject.SetActive(0 < teambgeCount);
            }

            if (m_contentObject) {
                m_contentObject.SetActive(otherReward);
            }

			// Continues from the last used index, so 2 badges with 5 cells hides cells 2 to 4.
			for (; teambgeCount < m_teambadgeCells.Length; teambgeCount++) {
				m_teambadgeCells [teambgeCount].Hide ();
			}

			if (m_grid) {
				m_grid.Reposition();
			}
		}

        base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
    }
}
