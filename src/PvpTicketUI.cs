/*
 * Shows the PvP ticket count and, while below the maximum, a countdown to the next ticket. The
 * ticket-change event and the timer's finish callback both lead to Instance_ChangePvpTicket. That
 * method rebuilds the label, restarts the timer and can move the widget between two positions.
 */
using UnityEngine;

public class PvpTicketUI : RHMonoBehaviour {
    public UILabel m_valueLabel;
    public TimerUI m_timerUI;

    [Header("Position")]
    public bool isChangePosition;
    public Vector3 m_normalPosition = Vector3.zero;
    public Vector3 m_timerPosition = Vector3.zero;

    void OnEnable()
    {
        Wealth.Instance.ChangePvpTicket += Instance_ChangePvpTicket;

        if(m_timerUI)
        {
            m_timerUI.setTextType(TimerUI.TextType.HHMMSS);
            m_timerUI.stopTimer();
            m_timerUI.Reset();
            // When the countdown ends, tickets are recalculated in Wealth first, so the redraw
            // sees the new count.
            m_timerUI.setFinishedCallback(() =>
            {
                Wealth.Instance.RefreshPvpTicket();
                Instance_ChangePvpTicket();
            });
        }

        // Draws once on enable, since the count may have changed while disabled.
        Instance_ChangePvpTicket();
    }

    void OnDisable()
    {
        Wealth.Instance.ChangePvpTicket -= Instance_ChangePvpTicket;
    }

    void Instance_ChangePvpTicket()
    {
        if(m_valueLabel)
        {
            m_valueLabel.text = string.Format("{0}/{1}", Wealth.Instance.PvpTicket, Config.CONST_MAX_PVP_TICKET);
        }

        if(m_timerUI)
        {
            // The timer is stopped and reset on every redraw, so at most one countdown runs.
            m_timerUI.stopTimer();
            m_timerUI.Reset();

            if (Config.CONST_MAX_PVP_TICKET > Wealth.Instance.PvpTicket)
            {
                // The countdown ends the configured number of hours after the last ticket use.
                m_timerUI.startTimer(Wealth.Instance.LastUsePvpTicketTime.AddHours(ConfigTable.PvpTicketIntervalHour), 1f);
            }

            m_timerUI.cacheGameObject.SetActive(Config.CONST_MAX_PVP_TICKET > Wealth.Instance.PvpTicket);
        }

        if(isChangePosition)
        {
            // When isChangePosition is set, the widget sits at m_timerPosition while the timer is
            // visible, else at m_normalPosition.
            cacheTransform.localPosition = (Config.CONST_MAX_PVP_TICKET > Wealth.Instance.PvpTicket) ? m_timerPosition : m_normalPosition;
        }
    }

    public void onClickInfo()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
        var data = new FaqDetailPopupData(FaqTable.GetData(26));
        PopupUI.ShowPopup(PopupType.FaqDetailPopup, data);
    }
}
