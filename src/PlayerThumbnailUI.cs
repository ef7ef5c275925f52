/*
 * Shows the player's level and experience progress, and redraws them whenever the user's
 * experience changes.
 */
using UnityEngine;

public class PlayerThumbnailUI : MonoBehaviour {
    public UILabel m_levelLabel;
    public UIProgressBar m_progressBar;

    /// <summary>
    /// Init must be called for the label to follow experience changes; OnDestroy removes the
    /// handler it adds.
    /// </summary>
    public void Init()
    {
        Refresh();
        MRUser.Instance.OnChangeExp += Instance_OnChangeExp;
    }

    void OnDestroy()
    {
        MRUser.Instance.OnChangeExp -= Instance_OnChangeExp;
    }

    void Instance_OnChangeExp(int obj)
    {
        Refresh();
    }

    public void Refresh()
    {
        if(m_levelLabel)
        {
            m_levelLabel.text = string.Format("{0}", MRUser.Instance.Level);
        }

        if(m_progressBar)
        {
            if (MRUser.Instance.PlayerLevelData)
            {
                // The bar never drops below 8 percent: with 50 of 100 exp it is set to 0.08 + 0.92
                // * 0.5 = 0.54.
                m_progressBar.Set(0.08f + 0.92f * MRUser.Instance.Exp / MRUser.Instance.PlayerLevelData.Exp);
            }
            else
            {
                m_progressBar.Set(0f);
            }
        }
    }
}
