/*
 * Shows the Other-tab buff list in a list view. Init loads the buffs into m_data and gives the
 * view item-count and item-update callbacks that read m_data, so Init must run before the view
 * requests items.
 */
using System.Collections.Generic;
using UnityEngine;

public class OtherUpgradeLayer : UpgradeLayer
{
	public UIScrollView m_scrollView;
	public CUIListView m_ListView;

	List<Buff> m_data;

	public void OnUpdateItem(int index, GameObject go)
	{
		OtherUpgradeCell cell = go.GetComponent<OtherUpgradeCell>();
		if (cell)
		{
			cell.Show(m_data[index], m_depth);
		}
	}

	public int OnGetItemCount()
	{
		return m_data.Count;
	}

	public override void Init(int depth)
	{
		base.Init(depth);
		m_data = BuffManager.Instance.GetBuffList(UpgradeTab.Other);
		if (m_ListView != null)
		{
			m_ListView.OnUpdateItem = OnUpdateItem;
			m_ListView.OnGetItemCount = OnGetItemCount;
			m_ListView.Init();
		}
		// Touch is re-enabled 0.5 seconds after Init. OnDestroy also re-enables it, so touch ends
		// enabled even if the layer is destroyed before the delay.
		Invoke("finishedEffect", 0.5f);
	}

	void Start()
	{
		Invoke("scrollAlign", 0.1f);
	}

	void scrollAlign()
	{
		if (m_scrollView)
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
