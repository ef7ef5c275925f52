/*
 * Lists one FAQ entry by name and opens its detail popup on click; a cell without data ignores
 * clicks.
 */
using UnityEngine;

public class FaqCell : MonoBehaviour 
{
	public UILabel m_nameLabel;

	FaqData m_faqData;

	public void Show(FaqData data)
	{
		m_faqData = data;

		if(data && m_nameLabel)
		{
			m_nameLabel.text = data.name;
		}
	}

	#region event

	public void onClick()
	{
		if(m_faqData)
		{
			FaqDetailPopupData param = new FaqDetailPopupData(m_faqData);
			PopupUI.ShowPopup(PopupType.FaqDetailPopup, param);
		}
	}
	#endregion
}
