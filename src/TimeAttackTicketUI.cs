/*
 * Shows the time-attack ticket count and a countdown to the next ticket while the count is below
 * the maximum. It redraws on each ticket change from Wealth while enabled, and when the timer
 * finishes.
 */
using UnityEngine;

public class TimeAttackTicketUI : RHMonoBehaviour
{
	public UILabel m_valueLabel;
	public TimerUI m_timerUI;

	[Header ("Position")]
	public bool isChangePosition;
	public Vector3 m_normalPosition = Vector3.zero;
	public Vector3 m_timerPosition = Vector3.zero;

	void OnEnable()
	{
		Wealth.Instance.ChangeTimeAttackTicket +=Instance_ChangeTimeAttackTicket;
		if (m_timerUI)
		{
			m_timerUI.setTextType(TimerUI.TextType.HHMMSS);
			m_timerUI.stopTimer();
			m_timerUI.Reset();
			// When the countdown ends, Wealth recomputes the tickets first, so the redraw that
			// follows reads the new count.
			m_timerUI.setFinishedCallback(() =>
			{
				Wealth.Instance.RefreshTimeAttackTicket();
				Instance_ChangeTimeAttackTicket();
			});
		}
		Instance_ChangeTimeAttackTicket();
	}

	void OnDisable()
	{
		Wealth.Instance.ChangeTimeAttackTicket -=Instance_ChangeTimeAttackTicket;
	}

	void Instance_ChangeTimeAttackTicket ()
	{
		if (m_valueLabel)
		{
			m_valueLabel.text = string.Format("{0}/{1}", Wealth.Instance.TimeAttackTicket, Config.CONST_MAX_TIME_ATTACK_TICKET);
		}
		if (m_timerUI)
		{
			m_timerUI.stopTimer();
			m_timerUI.Reset();
			// The timer counts down to the time the last ticket was used plus the interval hours
			// from ConfigTable. The timer is shown only while tickets are below the maximum.
			if (Config.CONST_MAX_TIME_ATTACK_TICKET > Wealth.Instance.TimeAttackTicket)
			{
				m_timerUI.startTimer(Wealth.Instance.LastUseTimeAttackTicketTime.AddHours(ConfigTable.TimeAttackTicketIntervalHour), 1);
			}
			m_timerUI.cacheGameObject.SetActive(Config.CONST_MAX_TIME_ATTACK_TICKET > Wealth.Instance.TimeAttackTicket);
		}
		if (isChangePosition)
		{
			// With isChangePosition set, the widget moves to m_timerPosition while the timer is
			// visible, and to m_normalPosition otherwise.
			cacheTransform.localPosition = Config.CONST_MAX_TIME_ATTACK_TICKET > Wealth.Instance.TimeAttackTicket ? m_timerPosition : m_normalPosition;
		}
	}

	public void onClickInfo()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
		FaqDetailPopupData data = new FaqDetailPopupData(FaqTable.GetData(14));
		PopupUI.ShowPopup(PopupType.FaqDetailPopup, data);
	}
}
