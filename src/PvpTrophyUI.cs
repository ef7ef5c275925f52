/*
 * Shows a PvP trophy change: the old score, the new score, the difference, and arrows and a color
 * that depend on whether the score rose.
 */
using UnityEngine;

public class PvpTrophyUI : MonoBehaviour {
    public UILabel m_preScoreLabel;
    public UILabel m_currentScoreLabel;
    public UILabel m_varScoreLabel;

    public UISprite[] m_arrowSprites;

    private Color[] m_labelColors = new Color[] { Util.hexToColor("ec4943"), Util.hexToColor("0ffffc") };
    private string[] m_arrowNames = new string[] { "arrow_pvp", "arrow_level" };

    public void Show(int preScore, int currentScore)
    {
        // Difference shown without a sign for gains: 100 to 112 shows "12", 112 to 100 shows
        // "-12".
        int var = currentScore - preScore;

        // Only a strict rise counts as up; no change uses index 0, the same color and arrow as a
        // drop.
        bool isUp = 0 < var;

        if(m_currentScoreLabel)
        {
            m_currentScoreLabel.color = m_labelColors[isUp ? 1 : 0];
        }

        for(int i = 0; i < m_arrowSprites.Length; i++)
        {
            Util.SetUISpriteFileName(m_arrowSprites[i], m_arrowNames[isUp ? 1 : 0]);
        }

        if(m_varScoreLabel)
        {
            m_varScoreLabel.text = string.Format("{0}", var);                
        }

        if(m_preScoreLabel)
        {
            m_preScoreLabel.text = string.Format("{0}", preScore);
        }

        if(m_currentScoreLabel)
        {
            m_currentScoreLabel.text = string.Format("{0}", currentScore);
        }
    }
}
