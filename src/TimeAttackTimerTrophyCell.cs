/*
 * Provides a trophy marker with a position and three looks. SetPositionX moves it horizontally,
 * and Select turns on its highlight. Off shows the off sprite with a white label, and Clear shows
 * the normal sprite with a black label; both turn off the highlight.
 */
using UnityEngine;

public class TimeAttackTimerTrophyCell : RHMonoBehaviour {
    public UISprite m_bgSprite;

    public UILabel m_label;

    public GameObject m_selectObject;

	public void SetPositionX(float x) {
		// localPosition returns a Vector3 copy, because Vector3 is a struct. The code edits x on
		// that copy and then assigns the whole vector back, which leaves y and z unchanged.
		Vector3 	pos			= cacheTransform.localPosition;
		pos.x					= x;
		cacheTransform.localPosition	= pos;
	}

	public void Select() {
		if (m_selectObject) {
			m_selectObject.SetActive(true);
		}
	}

	public void Off() {
		if (m_selectObject) {
			m_selectObject.SetActive(false);
		}

		Util.SetUISpriteFileName(m_bgSprite, "icon_time_attack_trophy_off", true );
		if (m_label) {
			m_label.color	= Color.white;
		}
	}

	public void Clear() {
		if (m_selectObject) {
			m_selectObject.SetActive(false);
		}

		Util.SetUISpriteFileName(m_bgSprite, "icon_time_attack_trophy", true );
		if (m_label) {
			m_label.color	= Color.black;
		}
	}
}
