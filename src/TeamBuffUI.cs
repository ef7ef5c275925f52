/*
 * Shows a team buff's icon and rate, or an empty placeholder when the buff is null.
 */
using UnityEngine;

public class TeamBuffUI : RHMonoBehaviour
{
	public GameObject m_emptyObject;

	public UISprite m_teamBuffIconSprite;

	public UILabel m_teamBuffValueLabel;

	public void Show(TeamBuff buff)
	{
		if (m_emptyObject)
		{
			m_emptyObject.SetActive(!buff);
		}

		if (m_teamBuffIconSprite)
		{
			m_teamBuffIconSprite.cachedGameObject.SetActive(buff);
		}
		if (m_teamBuffValueLabel)
		{
			m_teamBuffValueLabel.cachedGameObject.SetActive(buff);
		}

		if (buff)
		{
			Util.SetUISpriteFileName(m_teamBuffIconSprite, buff.TeamData.BuffIconFileName);
			if (m_teamBuffValueLabel)
			{
				// The rate is shown as a percentage with at most one decimal: 0.125 becomes
				// "12.5%" and 0.1 becomes "10%".
				m_teamBuffValueLabel.text = string.Format("{0:0.#}%", buff.Skill.Rate * 100);
			}
		}
	}
}
