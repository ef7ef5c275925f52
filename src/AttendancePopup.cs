/*
 * Plays a fireworks sound, logs a daily gift event when Firebase is enabled, and fills one cell
 * per attendance reward pool. Days before the manager's Index show as already received, and the
 * day at Index is marked as today only when the manager also reports Valid.
 */
using UnityEngine;
using Firebase.Analytics;

public class AttendancePopup : PopupUI
{
	public AttendanceCell[] m_cells;

	void Start ()
	{
		SoundManager.instance.PlaySound (SoundManager.SoundType.effect, "effect_fireworks", false);
		if (Config.IsFirebaseEnabled)
			FirebaseAnalytics.LogEvent ("daily_gift", "percent", 1.0);

		int[] rewardPoolIds = ConfigTable.AttendanceRewardPoolIds;
		for (int i = 0; i < rewardPoolIds.Length; i++) {
			// Pool ids beyond the number of cells are skipped; the day number is 1-based, so i = 0
			// shows day 1.
			if (m_cells.Length > i)
				m_cells [i].Show (RewardPoolTable.GetData (rewardPoolIds [i]), (i + 1), i < AttendanceManager.Instance.Index, AttendanceManager.Instance.Valid && i == AttendanceManager.Instance.Index);
		}
	}
}
