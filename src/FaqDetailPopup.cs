/*
 * Shows one FAQ entry's name and description and shows or hides the buff object by its
 * ViewBuffObject flag; a null popup data or entry leaves the prefab content as it is.
 */
using UnityEngine;

public class FaqDetailPopupData : PopupData
{
	public FaqData data;

	public FaqDetailPopupData (FaqData data)
	{
		this.data = data;
	}
}

public class FaqDetailPopup : PopupUI
{
	public UILabel m_titleLabel;
	public UILabel m_textLabel;
	public GameObject m_buffObject;

	public override void SetPopupInfo (PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
	{
		FaqDetailPopupData data = popupData as FaqDetailPopupData;
		if (data != null && data.data != null) {
			if (m_titleLabel)
				m_titleLabel.text = data.data.name;

			if (m_textLabel)
				m_textLabel.text = data.data.descript;

			if (m_buffObject)
				m_buffObject.SetActive (data.data.ViewBuffObject);
		}
		base.SetPopupInfo (popupType, popupData, okAction, cancelAction, param);
	}
}
