/*
 * Lists one post with its title in the current language, its date and its author, and opens its
 * detail popup on click; a cell without data ignores clicks.
 */
using UnityEngine;

public class PostCell : RHMonoBehaviour 
{
	public UILabel m_titleLabel;
	public UILabel m_dateLabel;
	public UILabel m_createrLabel;

	Post m_data;

	public void Show(Post data)
	{
		m_data = data;

		if(data)
		{
			if(m_titleLabel)
			{
				// texts is indexed by the language code's enum value.
				m_titleLabel.text = data.texts[(int)LangPack.langCode];
			}

			if(m_dateLabel)
			{
				m_dateLabel.text = data.date;
			}

			if(m_createrLabel)
			{
				m_createrLabel.text = data.user;
			}
		}
	}

	#region event

	public void onClick()
	{
		if(m_data)
		{
			PostDetailPopupData param = new PostDetailPopupData(m_data);
			PopupUI.ShowPopup(PopupType.PostDetailPopup, param);
		}
	}
	#endregion
}
