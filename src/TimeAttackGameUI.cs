/*
 * Runs the time-attack in-game overlay. It draws the goal, play time and lap count, and keeps a
 * pool of lap-time cells. It also forwards the goal data and the running time to
 * TimeAttackTimerUI, which moves the trophy markers and progress bar.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeAttackGameUI : UI_Singleton<TimeAttackGameUI>
{
	public UILabel m_goalTimeLabel;
	public UILabel m_playTimeLabel;
	public UILabel m_lapCountLabel;

	[Header ("UI Control")]
	public UITweener[] m_uiControlTweener;

	[Header ("Lap")]
	public ScrollViewGrid m_lapGrid;

	[Header ("Goal")]
	public TimeAttackTimerUI m_timeAttackTimerUI;

	private List<LapTimeCell> m_lapTimeCells = new List<LapTimeCell>();

	public void Show()
	{
		// Show plays every control tween forward, and Hide below plays them in reverse.
		for (int i = 0; i < m_uiControlTweener.Length; i++)
		{
			m_uiControlTweener[i].PlayForward();
		}
	}

	public void Hide()
	{
		for (int i = 0; i < m_uiControlTweener.Length; i++)
		{
			m_uiControlTweener[i].PlayReverse();
		}
	}

	public void SetTimeAttackLeagueData(TimeAttackLeagueData tald)
	{
		//목표시간 표시
		if (tald)
		{
			// The shown goal is the league's goal at index 0. Example: 125.5 s gives min 2 and sec
			// 5.5, shown as "02:05.500".
			float goalTimeSec = tald.GetGoalTimeSec(0);
			int min = (int)(goalTimeSec / 60.0f);
			float sec = goalTimeSec % 60.0f;

			SetGoalTime(string.Format("{0:00}:{1:00.000}", min, sec));
		}

		if (m_timeAttackTimerUI)
		{
			m_timeAttackTimerUI.SetData(tald);
		}
	}

	public void SetLapCount(int current, int max)
	{
		//랩카운트 표시
		if (m_lapCountLabel)
		{
			// The current lap is wrapped in an NGUI colour tag, so only that number is coloured.
			m_lapCountLabel.text = string.Format("LAP [12f965]{0}[-]/{1}", current, max);
		}
	}

	public void AddLapTimeText(int lap, float time)
	{
		LapTimeCell lapTimeCell = GetLapTimeCell();
		// The cell is filled before the grid repositions, and it plays its animation only after
		// its place in the grid is set.
		if (lapTimeCell)
		{
			lapTimeCell.Show(lap, time);
		}
		if (m_lapGrid)
		{
			m_lapGrid.reposition();
		}
		if (lapTimeCell)
		{
			lapTimeCell.Play();
		}
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "popup_open");
	}

	/// <summary>
	/// Cells are only hidden, not destroyed, so GetLapTimeCell can reuse them.
	/// </summary>
	public void ClearLabTime()
	{
		for (int i = 0; i < m_lapTimeCells.Count; i++)
		{
			m_lapTimeCells[i].Hide();
		}
	}

	public LapTimeCell GetLapTimeCell()
	{
		// Reuses the first pooled cell whose status is Cache. If there is none, it creates one
		// from the grid's item template. It returns null when there is no grid.
		for (int i = 0; i < m_lapTimeCells.Count; i++)
		{
			if (m_lapTimeCells[i].Status == CommonStatus.Cache)
			{
				return m_lapTimeCells[i];
			}
		}

		if (m_lapGrid)
		{
			return Util.CreateObject<LapTimeCell>(m_lapGrid.cacheTransform, m_lapGrid.scrollViewItem, m_lapTimeCells);
		}
		return null;
	}

	public void SetPlayTime(float time)
	{
		if (m_playTimeLabel)
		{
			// Times above 60 s use minutes:seconds, so 75.5 gives "01:15.500". Shorter times show
			// only seconds, so 42.25 gives "42.250".
			if (time / 60.0f > 1)
			{
				m_playTimeLabel.text = string.Format("{0:00}:{1:00.000}", (int)(time / 60.0f), (time % 60.0f));
			}
			else
			{
				m_playTimeLabel.text = string.Format("{0:00.000}", (time % 60.0f));
			}
		}

		if (m_timeAttackTimerUI)
		{
			m_timeAttackTimerUI.Set(time);
		}
	}

	public void ClearPlayerTime()
	{
		if (m_playTimeLabel)
		{
			m_playTimeLabel.text = "00.000";
		}
	}

	public void SetGoalTime(string s)
	{
		if (m_goalTimeLabel)
		{
			m_goalTimeLabel.text = s;
		}
	}
}
