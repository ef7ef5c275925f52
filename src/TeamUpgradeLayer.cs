/*
 * Fills a recycled list view with TeamTable.GetUpgradeDatas, one upgrade cell per team. The scroll
 * view is clamped 0.1 seconds after Start. Touch is re-enabled half a second after Init and on
 * destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamUpgradeLayer : UpgradeLayer
{
	public UIScrollView m_scrollView;
	public CUIListView m_ListView;

	List<TeamData> m_data = null;

	public void OnUpdateItem(int index, GameObject go)
	{
		TeamUpgradeCell teamUpgradeCell = go.GetComponent<TeamUpgradeCell>();
		
		if (teamUpgradeCell)
		{
			teamUpgradeCell.Show(m_data[index], m_depth);
		}
	}
	
	public int OnGetItemCount()
	{
		return m_data.Count;
	}
	
	public override void Init(int depth)
	{
		base.Init(depth);

		m_data = TeamTable.GetUpgradeDatas();
		
		if (m_ListView != null)
		{
			m_ListView.OnUpdateItem = OnUpdateItem;
			m_ListView.OnGetItemCount = OnGetItemCount;
			m_ListView.Init();
		}

		Invoke("finishedEffect", .5f);
	}

	void Start()
	{
		// Invoke finds scrollAlign by name, so renaming the method stops the clamp without an
		// error.
		Invoke("scrollAlign", 0.1f);
	}

	void scrollAlign()
	{
		if(m_scrollView)
		{
			m_scrollView.RestrictWithinBounds(false, false, true);
		}
	}

	void finishedEffect()
	{
		UICamera.ValidTouch = true;
	}

	void OnDestroy()
	{
		UICamera.ValidTouch = true;
	}
}
