/*
 * Shows the success result of a time attack run. It prints the league name, the first goal time
 * and the run time, and merges the reward pools for every grade up to the achieved one into a grid
 * of reward cells. After a short delay it reveals one trophy per grade reached, plus all-clear
 * effects on the last league. The grade and league are kept in fields so that the delayed
 * coroutine and the Next button can read them after setup.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Spine.Unity;

public class TimeAttackResultSuccessPopupData : PopupData
{
	public TimeAttackLeagueData TimeAttackLeagueData;
	public float elapsedTime;
	/// <summary>
	/// The grade is an index: grades 0 through SuccessGrade are all rewarded. The constructor
	/// always overwrites the -1 default.
	/// </summary>
	public int SuccessGrade = -1;

	public TimeAttackResultSuccessPopupData(float elapsedTime, int grade, TimeAttackLeagueData data)
	{
		this.elapsedTime = elapsedTime;
		this.SuccessGrade = grade;
		this.TimeAttackLeagueData = data;
	}
}

public class TimeAttackResultSuccessPopup : PopupUI
{
	public UILabel m_titleLabel;
	public UILabel m_goalTimeLabel;
	public UILabel m_recordTimeLabel;
	public SkeletonAnimation[] m_trophySpines;
	public dhDoubleTweenTransform m_allClearTweener;
	public dhUIButton m_nextButton;

	[Header("Reward")]
	public ScrollViewGrid m_grid;

	private TimeAttackLeagueData m_timeAttackLeagueData;
	/// <summary>
	/// Stored so that showTrophys, which starts later through Invoke, still knows how many trophies
	/// to reveal.
	/// </summary>
	private int m_successGrade = -1;

	public override void SetPopupInfo(PopupType popupType, PopupData popupData, Action okAction = null, Action cancelAction = null, object param = null)
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "levelup");

		TimeAttackResultSuccessPopupData data = popupData as TimeAttackResultSuccessPopupData;
		if (data && data.TimeAttackLeagueData)
		{
			m_timeAttackLeagueData = data.TimeAttackLeagueData;
			m_successGrade = data.SuccessGrade;

			if (m_titleLabel)
			{
				m_titleLabel.text = data.TimeAttackLeagueData.name_eng;
			}

			if (m_goalTimeLabel)
			{
				m_goalTimeLabel.text = string.Format("{0:00}:{1:00.000}", (int)(data.TimeAttackLeagueData.GetGoalTimeSec(0) / 60), (data.TimeAttackLeagueData.GetGoalTimeSec(0) % 60));
			}

			if (m_recordTimeLabel)
			{
				m_recordTimeLabel.text = string.Format("{0:00}:{1:00.000}", (int)(data.elapsedTime / 60), (data.elapsedTime % 60));
			}

			if (m_grid)
			{
				RewardResultList resultList = new RewardResultList();

				// The loop is inclusive, so grade 2 merges pools 0, 1 and 2. RewardPoolIDs
				// therefore needs at least SuccessGrade+1 entries.
				for (int i = 0; i <= data.SuccessGrade; ++i)
				{
					RewardPoolData poolData = RewardPoolTable.GetData(data.TimeAttackLeagueData.RewardPoolIDs[i]);
					if (poolData)
					{
						for (int j = 0; j < poolData.RewardTypes.Length; ++j)
						{
							resultList.Add(poolData.RewardTypes[j], poolData.RewardIDs[j], poolData.RewardValues[j]);
						}
					}
				}

				for (int i = 0; i < resultList.List.Count; ++i)
				{
					// Each cell's show delay grows with its index, so cells appear in turn; the
					// third cell (i=2) waits 0.2+0.2=0.4 seconds.
					var cell = Util.CreateObject<PlayerLevelUpCell>(m_grid.cacheTransform, m_grid.scrollViewItem);
					if (cell)
					{
						cell.Show(resultList.List[i].RewardType, resultList.List[i].ID, resultList.List[i].Value, 0.2f + 0.1f * i);
					}
				}

				m_grid.reposition();
			}

			if (m_nextButton)
				m_nextButton.SetValue(data.TimeAttackLeagueData == TimeAttackLeagueTable.LastTimeAttackLeagueData ? "Reset" : "Next LEAGUE");
		}

		// Invoke finds the method by its string name, so renaming playTrophys breaks this call
		// without any compile error.
		Invoke("playTrophys", 0.3f);

		base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
	}

	void playTrophys()
	{
		StartCoroutine(showTrophys(m_successGrade));
	}

	/// <summary>
	/// Reveals count+1 trophies, one every 0.2 seconds, so m_trophySpines needs at least that many
	/// entries; with count -1 the loop never runs. Right after the first trophy (i becomes 1),
	/// clearing the last league also plays the all-clear tween and fireworks once.
	/// </summary>
	IEnumerator showTrophys(int count)
	{
		int i = 0;
		while (i < count + 1)
		{
			yield return new WaitForSeconds(0.2f);

			var spine = m_trophySpines[i];
			if (spine)
			{
				spine.gameObject.SetActive(true);
				spine.Initialize(true);
				spine.state.SetAnimation(0, "appear", false);
				spine.state.AddAnimation(0, "idle", true, 0);

				SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "trophy");
			}

			++i;

			if (i == 1 && m_timeAttackLeagueData && TimeAttackLeagueTable.LastTimeAttackLeagueData && TimeAttackLeagueTable.LastTimeAttackLeagueData.id == m_timeAttackLeagueData.id)
			{
				if (m_allClearTweener)
					m_allClearTweener.Play();

				SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "effect_fireworks");
			}
		}
	}

	/// <summary>
	/// On the last league the ticket reset popup opens first, and OK runs only from its close
	/// callback. On other leagues OK runs at once.
	/// </summary>
	public void onClickNext()
	{
		if (m_timeAttackLeagueData && TimeAttackLeagueTable.LastTimeAttackLeagueData && TimeAttackLeagueTable.LastTimeAttackLeagueData.id == m_timeAttackLeagueData.id)
		{
			PopupUI.ShowPopup(PopupType.TimeAttackTicketResetPopup, null, () => { OnClickOK(); });
		}
		else
		{
			OnClickOK();
		}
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
