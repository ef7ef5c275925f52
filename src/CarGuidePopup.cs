/*
 * Tabbed guide that selects tab 0 on open; each later tab change plays a click sound and shows
 * only the layer whose index matches the selected tab.
 */
using UnityEngine;

public class CarGuidePopup : PopupUI
{
	public dhToggleButtonsB m_menu;
	public CarGuideLayer[] m_layers;

	public override void SetPopupInfo (PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
	{
		if (m_menu) {
			m_menu.SetSelectIndex (0);
			m_menu.OnChange = delegate(int index) {					
				SoundManager.instance.PlaySound (SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString (), false);

				// An index past the end of m_layers hides every layer.
				for (int i = 0; i < m_layers.Length; i++) {
					m_layers [i].SetVisible (index == i);
				}
			};
		}

		base.SetPopupInfo (popupType, popupData, okAction, cancelAction, param);
	}
}
