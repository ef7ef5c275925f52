/*
 * Shows the badge count of the single team in TeamID. It redraws when enabled, and again whenever
 * Wealth reports a badge change for that same team, but only while the component is enabled.
 */
using UnityEngine;

public class SingleTeamBadgeUI : RHMonoBehaviour
{
	public dhLabelRollingB m_label;

	public int TeamID;

	void OnEnable()
	{
		Wealth.Instance.OnChangeTeamBadge += Instance_OnChangeTeamBadge;
		updateLabels();
	}

	void OnDisable()
	{
		Wealth.Instance.OnChangeTeamBadge -= Instance_OnChangeTeamBadge;
	}

	void Instance_OnChangeTeamBadge(int teamID)
	{
		if (TeamID == teamID)
		{
			if (m_label)
			{
				m_label.Show(Wealth.Instance.GetTeamBadge(teamID));
			}
		}
	}

	void updateLabels()
	{
		if (m_label)
		{
			m_label.Show(Wealth.Instance.GetTeamBadge(TeamID));
		}
	}
}
