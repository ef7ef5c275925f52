/*
 * Turns each main-menu red dot on or off from the current state of achievements, car collection,
 * messages, attendance, time attack and pvp. It lights the drop-down dot when any of them is on.
 * Refresh has to be called again after any of those states change.
 */
using UnityEngine;

public class BadgeManager : UI_Singleton<BadgeManager>
{
	// red dots of the main menu buttons
	public GameObject m_achievementBadgeObject;
	public GameObject m_carGuideBadgeObject;
	public GameObject m_messageBadgeObject;
	public GameObject m_attendanceBadgeObject;
	public GameObject m_timeAttackBadgeObject;
	public GameObject m_pvpBadgeObject;
	// on the drop-down menu button: any of the above
	public GameObject m_dropDownBadgeObject;

	public override void Refresh()
	{
		bool achievement = DH_Singleton<AchievementManager>.Instance.IsRewardAchievement ();
		bool carGuide = DH_Singleton<RecordManager>.Instance.ValidRewardCollectCar ();
		bool message = DH_Singleton<MessageManager>.Instance.isNew;
		bool attendance = DH_Singleton<AttendanceManager>.Instance.Valid;
		// Shows while the mode is marked open but not yet marked entered.
		bool timeAttack = PlayerPrefs.GetInt (Config.SAVE_TIME_ATTACK_OPEN_KEY, 0) == 1 && PlayerPrefs.GetInt (Config.SAVE_TIME_ATTACK_ENTER_KEY, 0) == 0;
		bool pvp = (PlayerPrefs.GetInt (Config.SAVE_PVP_OPEN_KEY, 0) == 1 && PlayerPrefs.GetInt (Config.SAVE_PVP_ENTER_KEY, 0) == 0)
			|| DH_Singleton<MessageManager>.Instance.PvpRewardMessage;

		setBadge (m_achievementBadgeObject, achievement);
		setBadge (m_carGuideBadgeObject, carGuide);
		setBadge (m_messageBadgeObject, message);
		setBadge (m_attendanceBadgeObject, attendance);
		setBadge (m_timeAttackBadgeObject, timeAttack);
		setBadge (m_pvpBadgeObject, pvp);
		setBadge (m_dropDownBadgeObject, achievement || carGuide || message || attendance || timeAttack || pvp);
	}

	/// <summary>
	/// Badges left unassigned in the inspector are skipped.
	/// </summary>
	void setBadge(GameObject badge, bool show)
	{
		if (badge)
			badge.SetActive (show);
	}
}
