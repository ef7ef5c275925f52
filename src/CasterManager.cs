/*
 * Shows a short caster message with a sprite, text, tweens and a sound, then hides it two seconds
 * later or on click. A status field keeps only one message on screen: Show does nothing while one
 * is playing, and Hide returns the status to idle.
 */
using UnityEngine;

public class CasterManager : UI_Singleton<CasterManager>
{
    public GameObject m_contentObject;
    public UITweener[] m_tweeners;
    public UISprite m_casterSprite;
    public UILabel m_textLabel;

    CommonStatus m_status = CommonStatus.Cache;

    public void Show(CasterData data)
    {
        // Needs effects enabled, non-null data and an idle status; otherwise the call is dropped,
        // not queued.
        if (DH_Singleton<MRUser>.Instance.EffectEnabled && data && m_status == CommonStatus.Cache)
        {
            m_status = CommonStatus.Play;
            Util.SetUISpriteFileName(m_casterSprite, data.IconFileName);
            if (m_textLabel)
            {
                m_textLabel.text = data.descript;
            }
            for (int i = 0; i < m_tweeners.Length; ++i)
            {
                m_tweeners[i].ResetToBeginning();
                m_tweeners[i].PlayForward();
            }
            if (m_contentObject)
            {
                m_contentObject.SetActive(true);
            }
            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, data.Sound);
            // Scheduled by method name, so renaming Hide breaks the timer.
            Invoke("Hide", 2.0f);
        }
    }

    public void Show(CasterTiriggerType type)
    {
        if (m_status == CommonStatus.Cache)
        {
            Show(CasterTable.RandomData(type));
        }
    }

    public void Hide()
    {
        // Cancels the pending timer when the message is hidden early by a click, so a leftover
        // call can't end the next message.
        if (IsInvoking("Hide"))
        {
            CancelInvoke("Hide");
        }
        m_status = CommonStatus.Cache;
        if (m_contentObject)
        {
            m_contentObject.SetActive(false);
        }
    }

    public void onClick()
    {
        Hide();
    }
}
