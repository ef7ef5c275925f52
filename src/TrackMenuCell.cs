/*
 * Drives one track menu cell in the UI. Select replays its position and width tweens from the
 * start, and SetVisibleUse shows or hides its use marker.
 */
using UnityEngine;

public class TrackMenuCell : MonoBehaviour {

    public TweenPosition m_tweenPosition;
    public TweenWidth m_tweenWidth;

    public GameObject m_useObject;

	public TrackMenuCell() { }

    public void Select() {
        // Unity's object truth test skips a tween that is unassigned or destroyed.
        if (m_tweenPosition) {
            m_tweenPosition.ResetToBeginning();
            m_tweenPosition.PlayForward();
        }

        if (m_tweenWidth) {
            m_tweenWidth.ResetToBeginning();
            m_tweenWidth.PlayForward();
        }
    }

    public void SetVisibleUse(bool b) {
        if (m_useObject) {
            m_useObject.SetActive(b);
        }
    }
}
