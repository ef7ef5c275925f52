/*
 * Fills one reward slot: activates the object, sets the icon from the reward type and id, and
 * fills the optional name and value labels.
 */
using UnityEngine;

public class PackageRewardObject : RHMonoBehaviour
{
	public UILabel m_nameLabel;
	public UILabel m_valueLabel;
	public UISprite m_iconSprite;

	

	public void Show(RewardType type, int id, int value)
	{
		cacheGameObject.SetActive(true);
		Util.SetUISpriteFileName(m_iconSprite, MRUtil.GetRewardIcon(type, id), true);
		if (m_nameLabel)
		{
			m_nameLabel.text = MRUtil.GetRewardNameEng(type, id);
		}
		if (m_valueLabel)
		{
			// Cars show as a count, e.g. 3 gives "X3"; other rewards use thousands separators,
			// e.g. 12500 gives "12,500".
			m_valueLabel.text = type == RewardType.Car ? string.Format("X{0}", value) : string.Format("{0:#,##0}", value);
		}
	}

}
