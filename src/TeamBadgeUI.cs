/*
 * Shows one label per team, label i for team i+1. A badge change for team N redraws label N-1 only
 * while the component is enabled.
 */
using UnityEngine;

public class TeamBadgeUI : RHMonoBehaviour
{
	public dhLabelRollingB[] m_labels;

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
		if (m_labels.Length > teamID - 1)
		{
			m_labels[teamID - 1].Show(Wealth.Instance.GetTeamBadge(teamID));
		}
	}

	void updateLabels()
	{
		for (int i = 0; i < m_labels.Length; i++)
		{
			m_labels[i].Show(Wealth.Instance.GetTeamBadge(i + 1));
		}
	}
}
