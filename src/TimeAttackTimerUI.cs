/*
 * Draws the time-attack progress bar and the trophy markers against the goal times. SetData must
 * come first: it stores the league data, takes goal 0 as the full bar and targets the last cell.
 * Set is then fed the running time.
 */
using UnityEngine;

public class TimeAttackTimerUI : MonoBehaviour
{
	public UIProgressBar m_progressBar;
	public TimeAttackTimerTrophyCell[] m_cells;

	const float CONST_WIDTH = 464.0f;

	TimeAttackLeagueData m_timeAttackLeagueData;

	float m_goalTime;

	int m_selectCellIndex = -1;

	public void SetData(TimeAttackLeagueData data)
	{
		m_timeAttackLeagueData = data;
		m_goalTime = m_timeAttackLeagueData.GetGoalTimeSec(0);
		Clear();
		SelectCell(m_cells.Length - 1);
	}

	public void Set(float time)
	{
		if (m_timeAttackLeagueData)
		{
			if (m_progressBar)
			{
				if (time < m_goalTime)
				{
					m_progressBar.Set(1f - time / m_goalTime);
				}
			}

			// Once time passes the targeted cell's goal, that cell is switched off and the target
			// moves down one index. At index -1 no more cells are checked.
			if (-1 < m_selectCellIndex && m_timeAttackLeagueData.GetGoalTimeSec(m_selectCellIndex) < time)
			{
				SelectCellOff();
				SelectCell(m_selectCellIndex - 1);
			}
		}
	}

	public void SelectCell(int index)
	{
		m_selectCellIndex = index;
		if (-1 < index && m_cells.Length > index)
		{
			m_cells[index].Select();
		}
	}

	public void SelectCellOff()
	{
		if (m_selectCellIndex != -1)
		{
			m_cells[m_selectCellIndex].Off();
		}
	}

	public void Clear()
	{
		if (m_timeAttackLeagueData)
		{
			// Cells 1 and 2 are placed along the bar at (1 - goal/fullGoal)*464. With a full goal
			// of 60 and a goal of 45, that is x = 116. This needs at least three cells.
			for (int i = 1; i < 3; i++)
			{
				m_cells[i].SetPositionX((1 - m_timeAttackLeagueData.GetGoalTimeSec(i) / m_goalTime) * CONST_WIDTH);
			}
		}
		if (m_progressBar)
		{
			m_progressBar.Set(1);
		}
		for (int i = 0; i < m_cells.Length; i++)
		{
			m_cells[i].Clear();
		}
	}
}
