/*
 * Tracks an on/off flag. setStatus shows the matching sprite, while onClick flips the flag and
 * reports it without touching the sprites.
 */
using UnityEngine;

public class ToggleSwitch : MonoBehaviour {
	public UISprite m_onSprite;
	public UISprite m_offSprite;
	[HideInInspector]
	public bool isOn;

	public System.Action<bool> onClickCallback;

	public void setStatus(bool b) {
		isOn = b;
		
		if(m_onSprite) {
			m_onSprite.gameObject.SetActive(b);
		}

		if(m_offSprite) {
			m_offSprite.gameObject.SetActive(!b);
		}
	}

	public void onClick() {
		isOn = !isOn;

		if(onClickCallback != null)
		{
			onClickCallback(isOn);
		}
	}
}
