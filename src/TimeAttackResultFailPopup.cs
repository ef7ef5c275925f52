/*
 * Shows the failure result of a time attack run. The data class carries the elapsed run time and
 * the league row. The popup prints the league name, the first goal time and the run time, then
 * offers a retry through the base OK handler, a return to the game scene, or a leaderboard report.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TimeAttackResultFailPopupData : PopupData
{
	public TimeAttackLeagueData TimeAttackLeagueData;
	public float elapsedTime;

	public TimeAttackResultFailPopupData(float elapsedTime, TimeAttackLeagueData data)
	{
 		this.elapsedTime = elapsedTime;
 		this.TimeAttackLeagueData = data;
	}
}

public class TimeAttackResultFailPopup : PopupUI
{
	public UILabel m_titleLabel;
	public UILabel m_goalTimeLabel;
	public UILabel m_recordTimeLabel;

	public override void SetPopupInfo(PopupType popupType, PopupData popupData, Action okAction = null, Action cancelAction = null, object param = null)
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "result_lose");
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "voice_v");

		TimeAttackResultFailPopupData data = popupData as TimeAttackResultFailPopupData;
		// The labels are filled only when the data has this type and holds a league row; the base
		// setup still runs either way.
		if (data && data.TimeAttackLeagueData)
		{
			if (m_titleLabel)
				m_titleLabel.text = data.TimeAttackLeagueData.name_eng;

			if (m_goalTimeLabel)
				m_goalTimeLabel.text = string.Format("{0:00}:{1:00.000}", (int)(data.TimeAttackLeagueData.GetGoalTimeSec(0) / 60), (data.TimeAttackLeagueData.GetGoalTimeSec(0) % 60));

			if (m_recordTimeLabel)
				m_recordTimeLabel.text = string.Format("{0:00}:{1:00.000}", (int)(data.elapsedTime / 60), (data.elapsedTime % 60));
		}

		base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
	}

	/// <summary>
	/// Retry plays no click sound and only delegates to the base OK handler.
	/// </summary>
	public void onClickRetry()
	{
		OnClickOK();
	}

	public void onClickBack()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main");
		
		SceneTransitionManager.TransitionGameScene();
	}

	public void onClickRanking()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main");

		DH_Singleton<MRUser>.Instance.ReportLeaderBoard(Config.LEADERBOARD_TIMEATTACK_ID, PlayerPrefs.GetInt(Config.SAVE_TIME_ATTACK_HIGH_RANK_KEY, 0), (success) => { });
	}
}
