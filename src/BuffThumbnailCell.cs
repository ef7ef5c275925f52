/*
 * Pooled buff icon whose Status is Play while shown and Cache while hidden. Show(buff) fills the
 * icon and percent from a team buff, or hides the cell when the buff is null.
 */
using UnityEngine;

public class BuffThumbnailCell : RHMonoBehaviour 
{
	public UISprite m_iconSprite;
	public UILabel m_valueLabel;

   	public CommonStatus Status = CommonStatus.Cache;

	public virtual void Show()
	{
		Status = CommonStatus.Play;
		cacheGameObject.SetActive(true);
	}

	public void Show(TeamBuff buff)
	{
		if(buff)
		{
			Show();

			Util.SetUISpriteFileName(m_iconSprite, buff.TeamData.BuffIconFileName);

			if(buff.Skill && m_valueLabel)
			{
				// Rate is a fraction, so 0.15 shows "15%" and 0.125 shows "12.5%".
				m_valueLabel.text = string.Format("{0:0.#}%", buff.Skill.Rate * 100.0f);
			}
		}
		else
		{
			Hide();
		}
	}

	public virtual void Hide()
	{
		cacheGameObject.SetActive(false);
		Status = CommonStatus.Cache;
	}

	public void onClick()
	{
		// Opens the FAQ entry with id 9 whichever buff this cell shows.
		FaqDetailPopupData param = new FaqDetailPopupData(FaqTable.GetData(9));
		PopupUI.ShowPopup(PopupType.FaqDetailPopup, param);
	}
}
