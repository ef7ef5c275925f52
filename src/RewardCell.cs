/*
 * Shows one reward icon with an amount. The typed Show gets the icon name and scale from MRUtil
 * and formats the value with thousands separators, so 1500 shows as "1,500". It then hands off to
 * the string Show, which activates the cell, sets the sprite and scale, writes the label and
 * realigns.
 */
using UnityEngine;

public class RewardCell : RHMonoBehaviour {
	public	UISprite	m_iconSrptie;
	public UILabel		m_valueLabel;
	public AlignTools	m_alignTools;

	public	void	Show(RewardType type, int id, int value) {
		Show ( MRUtil.GetSmallRewardIcon(type, id), MRUtil.GetRewardScale(type), string.Format("{0:#,##0}", value) );
	}

	public	void	Show(string iconSpriteName, Vector3 iconScale, string value) {
		cacheGameObject.SetActive(true);
		Util.SetUISpriteFileName(m_iconSrptie, iconSpriteName, true);
		if (m_iconSrptie)
			m_iconSrptie.cachedTransform.localScale	= iconScale;
		
		if (m_valueLabel) {
			m_valueLabel.text	= value;	
		}

		if (m_alignTools) {
			m_alignTools.SetAllign();
		}
	}
}
