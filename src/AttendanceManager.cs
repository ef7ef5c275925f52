using UnityEngine;
using System;

public class AttendanceManager : DH_Singleton<AttendanceManager>
{
	int m_index = 0;
	DateTime m_lastRewardTime = DateTime.MinValue;

	// days already claimed in the current round of ConfigTable.AttendanceRewardPoolIds; a full round starts over on the next new day
	public int Index {
		get {
			int dayCount = ConfigTable.AttendanceRewardPoolIds != null ? ConfigTable.AttendanceRewardPoolIds.Length : 0;
			// After the last day of a round is claimed, Index reads 0 only once a new day comes.
			// With 7 days and m_index 7, Index is 7 for the rest of that day, then 0, so the next
			// claim stores 1.
			if (Valid && 0 < dayCount && dayCount <= m_index)
				return 0;
			return m_index;
		}
	}

	// a new day since the last claim
	public bool Valid {
		get {
			return m_lastRewardTime.Date < DateTime.Now.Date;
		}
	}

	public void LoadData ()
	{
		m_index = PlayerPrefs.GetInt (Config.SAVE_ATTENDANCE_INDEX_KEY, 0);
		string s = PlayerPrefs.GetString (Config.SAVE_ATTENDANCE_KEY, string.Empty);
		if (!DateTime.TryParse (s, out m_lastRewardTime))
			m_lastRewardTime = DateTime.MinValue;
	}

	public void SaveData ()
	{
		PlayerPrefs.SetInt (Config.SAVE_ATTENDANCE_INDEX_KEY, m_index);
		PlayerPrefs.SetString (Config.SAVE_ATTENDANCE_KEY, m_lastRewardTime.ToString ());
	}

	public void OnReward ()
	{
		// One claim per calendar day. Index is read before m_lastRewardTime changes, because the
		// wrap depends on Valid.
		if (!Valid)
			return;

		m_index = Index + 1;
		m_lastRewardTime = DateTime.Now;
		SaveData ();

		if (UI_Singleton<BadgeManager>.Instance)
			UI_Singleton<BadgeManager>.Instance.Refresh ();
	}
}
