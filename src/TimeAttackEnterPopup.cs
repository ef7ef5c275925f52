/*
 * Runs the entry popup for time attack mode. On open it asks the league manager to apply any
 * pending reset, then shows the current floor against the table size and starts a countdown to
 * local midnight. The first open also marks the mode as visited for badges, and each open logs
 * analytics before the base popup setup runs. The buttons load the time attack scene, open the
 * ticket reset popup, report to the leaderboard, show an FAQ entry, or open the shop. The reset
 * and shop paths pass Refresh as their close callback, so the floor label follows any change they
 * make.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Firebase.Analytics;

public class TimeAttackEnterPopup : PopupUI
{
	public UILabel m_currentStageLabel;
	public TimerUI m_resetTimerUI;

	/// <summary>
	/// CheckReset runs before Refresh so that the progress floor read there already reflects a
	/// reset that is due today.
	/// </summary>
	public override void SetPopupInfo(PopupType popupType, PopupData popupData, Action okAction = null, Action cancelAction = null, object param = null)
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "voice_begiese");

		DH_Singleton<TimeAttackLeagueManager>.Instance.CheckReset();
		Refresh();
		updateResetTimerUI();

		// The saved flag is 0 until the popup opens for the first time. It is then set to 1 and
		// BadgeManager is refreshed so a badge tied to the flag can update; later opens skip this
		// block.
		if (PlayerPrefs.GetInt(Config.SAVE_TIME_ATTACK_ENTER_KEY, 0) == 0)
		{
			PlayerPrefs.SetInt(Config.SAVE_TIME_ATTACK_ENTER_KEY, 1);
			UI_Singleton<BadgeManager>.Instance.Refresh();
		}

		if (Config.IsFirebaseEnabled)
			FirebaseAnalytics.LogEvent("timeattack_menu", "percent", (double)(1));

		if (DH_Singleton<AnalyticsManager>.Instance.isValid("timeattack_menu"))
		{
			DH_Singleton<AnalyticsManager>.Instance.Set(AnalyticsDateType.Daily, "timeattack_menu", null);
		}

		base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
	}

	/// <summary>
	/// Writes "current/total" with the first part in colour markup. If the progress floor's
	/// name_eng is X and the table holds 6 rows, the label reads X/6. With no progress floor (the
	/// league is finished or needs a reset), it shows the last league's name instead.
	/// </summary>
	public override void Refresh()
	{
		base.Refresh();

		TimeAttackLeagueData progressData = DH_Singleton<TimeAttackLeagueManager>.Instance.GetProgressFloorData();
		if (progressData)
		{
			if (m_currentStageLabel)
				m_currentStageLabel.text = string.Format("[0ffffc]{0}[-]/{1}", progressData.name_eng, TimeAttackLeagueTable.Datas.Count);
		}
		else
		{
			if (m_currentStageLabel)
				m_currentStageLabel.text = string.Format("[0ffffc]{0}[-]/{1}", TimeAttackLeagueTable.LastTimeAttackLeagueData.name_eng, TimeAttackLeagueTable.Datas.Count);
		}
	}

	/// <summary>
	/// Counts down to 00:00 of the next local day, ticking every second. The finished callback
	/// calls this method again, so the timer restarts toward the following midnight instead of
	/// stopping at zero.
	/// </summary>
	void updateResetTimerUI()
	{
		if (m_resetTimerUI)
		{
			var tomorrow = DateTime.Now.AddDays(1).Date;
			m_resetTimerUI.setFinishedCallback(() => { updateResetTimerUI(); });
			m_resetTimerUI.setTextType(TimerUI.TextType.HHMMSS);
			m_resetTimerUI.startTimer(tomorrow, 1.0f);
		}
	}

	/// <summary>
	/// The scene loads only when a progress floor exists; otherwise the ticket reset popup opens
	/// and refreshes the label when it closes. The drone loop is stopped and buff remaining time is
	/// saved before the scene change, and the load runs inside the transition's Show callback so
	/// the cover is up first.
	/// </summary>
	public void onClickEnter()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main");

		var progressData = DH_Singleton<TimeAttackLeagueManager>.Instance.GetProgressFloorData();
		if (progressData)
		{
			if (UI_Singleton<DecorationManager>.Instance.m_droneObject && UI_Singleton<DecorationManager>.Instance.m_droneObject.status == CommonStatus.Play)
				SoundManager.instance.StopSound(SoundManager.SoundType.effect, "drone");

			DH_Singleton<BuffManager>.Instance.SetBuffRemainTime();

			SceneTransitionManager.Instance.Show(() =>
			{
				SceneManager.LoadScene("TimeAttackGameLayer");
				SceneTransitionManager.Instance.Hide();
			});
		}
		else
		{
			PopupUI.ShowPopup(PopupType.TimeAttackTicketResetPopup, null, () => { Refresh(); });
		}
	}

	public void onClickRanking()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main");

		// Reports the locally saved high rank, or 0 if none was saved; the result callback ignores
		// success.
		DH_Singleton<MRUser>.Instance.ReportLeaderBoard(Config.LEADERBOARD_TIMEATTACK_ID, PlayerPrefs.GetInt(Config.SAVE_TIME_ATTACK_HIGH_RANK_KEY, 0), (success) => { });
	}

	public void onClickInfo()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main");

		FaqDetailPopupData popupData = new FaqDetailPopupData(FaqTable.GetData(14));
		PopupUI.ShowPopup(PopupType.FaqDetailPopup, popupData);
	}

	public void onClickReset()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main");

		PopupUI.ShowPopup(PopupType.TimeAttackTicketResetPopup, null, () => { Refresh(); });
	}

	public void onClickEvent()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main");

		var popupData = new ShopPopupData(ShopTabMenu.Event);
		MRUtil.ShowShopPopup(popupData, () => { Refresh(); });
	}
}
