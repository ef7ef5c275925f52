/*
 * Shows the user's nickname in the label once at start, if both are present.
 */
using UnityEngine;

public class MyNicknameUI : MonoBehaviour {
    public UILabel m_label;

	// Use this for initialization
	void Start () {
        if(m_label && MRUser.Instance.Nickname != null)
        {
            m_label.text = MRUser.Instance.Nickname;
        }
	}
}
