/*
 * Schedules a standby popup after one hour without player action, and shows it only in the Game
 * scene. Action restarts the one-hour timer, and ReloadInvoke re-arms it for whatever time
 * remains. IsStandbyMode is true while the popup exists.
 */
using UnityEngine;

public class StandbyModeManager : DH_Singleton<StandbyModeManager>
{
	const float WAIT_HOUR = 1f;
	PopupUI m_popup;
	public bool IsStandbyMode {
		get {
			return m_popup;
		}
	}

	System.DateTime m_lastActionTime = System.DateTime.MinValue;

	public void Action ()
	{
		m_lastActionTime = System.DateTime.Now;
		UI_Singleton<UIManager>.Instance.InvokeStandbyMode ((int)(WAIT_HOUR * 3600f));
	}

	public void ReloadInvoke ()
	{
		if (m_lastActionTime != System.DateTime.MinValue) {
			// Example: a last action 40 minutes ago leaves 1200 seconds; if an hour has already
			// passed, nothing is scheduled.
			if (System.DateTime.Now.AddHours (-WAIT_HOUR) < m_lastActionTime) {
				System.TimeSpan timeSpan = m_lastActionTime.AddHours (WAIT_HOUR) - System.DateTime.Now;
				UI_Singleton<UIManager>.Instance.InvokeStandbyMode ((int)timeSpan.TotalSeconds);
			}
		}
	}

	public void ShowStandbyModePopup ()
	{
		if (!m_popup && MRUser.Scene == Scene.Game) {
			m_popup = PopupUI.ShowPopup (PopupType.StandbyModePopup);
			m_popup.onDestoryCallback = () => {
				m_popup = null;
			};
		}
	}
}
