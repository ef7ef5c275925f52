/*
 * Counts down each physics step to the weekly PvP reset, set 30 minutes before the next Sunday
 * returned by MRUtil in UTC, shown in local time. Once that moment passes, the next reset is
 * computed.
 */
using UnityEngine;

public class PvpResetTimeUI : MonoBehaviour {
    public UILabel m_resetTimeLabel;

    System.DateTime m_resetDate;

    void Start()
    {
        m_resetDate = MRUtil.GetNextSundayDateTimeUTC().ToLocalTime().AddMinutes(-30);
    }

    void FixedUpdate()
    {
        if(m_resetTimeLabel)
        {
            System.TimeSpan remainTime = m_resetDate - System.DateTime.Now;

            if (0 < remainTime.TotalSeconds)
            {
                // Under a day, or a full week or more, only hours, minutes and seconds show. For 2
                // days and 3 hours, the localized day format gets 2 as its first value.
                if (1d > remainTime.TotalDays || 7d <= remainTime.TotalDays)
                {
                    m_resetTimeLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", remainTime.Hours, remainTime.Minutes, remainTime.Seconds);
                }
                else
                {
                    m_resetTimeLabel.text = string.Format(LangPack.Get("PvpResetTimeDay"), (int)remainTime.TotalDays, remainTime.Hours, remainTime.Minutes, remainTime.Seconds);
                }
            }
            else
            {
                // The target moves to the following reset; the label keeps its last text for this
                // step.
                m_resetDate = MRUtil.GetNextSundayDateTimeUTC().ToLocalTime().AddMinutes(-30);

            }
        }
    }
}
