using UnityEngine;

public class PvpMyTrophyUI : MonoBehaviour {
    public UILabel m_label;

    void OnEnable()
    {
        PvpManager.OnChangePvpScore += MRUser_OnChangePvpScore;
        MRUser_OnChangePvpScore();
    }

    void OnDisable()
    {
        PvpManager.OnChangePvpScore -= MRUser_OnChangePvpScore;
    }

    void MRUser_OnChangePvpScore()
    {
        if(m_label)
        {
            m_label.text = string.Format("{0}", PvpManager.PVP_SCORE);
        }
    }
}
