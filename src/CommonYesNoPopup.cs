/*
 * Generic confirm popup that copies a title, description and sub-description into their labels,
 * skipping any label that is not assigned, then passes the OK and cancel actions to the base
 * popup.
 */
using UnityEngine;

public class CommonYesNoPopupData : PopupData
{
	public string title;
	public string desc;
	public string subDesc;

	public CommonYesNoPopupData (string title, string desc, string subDesc)
	{
		this.title = title;
		this.desc = desc;
		this.subDesc = subDesc;
	}
}

public class CommonYesNoPopup : PopupUI
{
	public UILabel m_titleLabel;
	public UILabel m_descLabel;
	public UILabel m_subDescLabel;

	public override void SetPopupInfo (PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
	{
		CommonYesNoPopupData data = popupData as CommonYesNoPopupData;
		// When the data is of another type, every label keeps its prefab text.
		if (data) {
			if (m_titleLabel)
				m_titleLabel.text = data.title;

			if (m_descLabel)
				m_descLabel.text = data.desc;

			if (m_subDescLabel)
				m_subDescLabel.text = data.subDesc;
		}
		
		base.SetPopupInfo (popupType, popupData, okAction, cancelAction, param);
	}
}
