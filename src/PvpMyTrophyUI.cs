/*
 * Keeps a label showing the player's PvP score. It listens while enabled and draws once on enable,
 * so the label is current even if the score changed while it was hidden.
 */
using UnityEngine;

public class PvpMyTrophyUI : MonoBehaviour {
    public UILabel m_label;

    void OnEnable()
    {
        PvpManager.OnChangePvpScore += PvpManager_OnChangePvpScore;
        PvpManager_OnChangePvpScore();
    }

    void OnDisable()
    {
        PvpManager.OnChangePvpScore -= PvpManager_OnChangePvpScore;
    }

    void PvpManager_OnChangePvpScore()
    {
        if(m_label)
        {
            m_label.text = string.Format("{0}", PvpManager.PVP_SCORE);
        }
    }
}
