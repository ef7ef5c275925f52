/*
 * Buff icon for the double-gold buff with an MM:SS countdown. Each Show restarts the timer to the
 * user's buff end time, or hides the cell when the buff is off. When the timer finishes it
 * broadcasts the change and updates track gold per second.
 */
using UnityEngine;

public class GoldBuffThumbnailCell : BuffThumbnailCell 
{
	public TimerUI m_timerUI;

	void Start()
	{
		if(m_timerUI)
		{
			m_timerUI.setTextType(TimerUI.TextType.MMSS);
			m_timerUI.setFinishedCallback(delegate() {
				UIRoot.Broadcast("OnChangeDoubleGoldBuff");
				UI_Singleton<GameLayer>.Instance.UpdateTrackGoldPerSec();
			});
		}
	}

	public override void Show()
	{
		base.Show();

		Refresh();
	}

	public void Refresh()
	{
		if(m_timerUI)
		{
			// Stops and resets the timer so each Refresh starts it from a clean state.
			m_timerUI.stopTimer();
			m_timerUI.Reset();

			if(DH_Singleton<MRUser>.Instance.isDoubleGoldBuff())
			{
				m_timerUI.startTimer(DH_Singleton<MRUser>.Instance.DoubleGoldBuffEndTime);
			}
			else
			{
				Hide();
			}
		}
	}


}
