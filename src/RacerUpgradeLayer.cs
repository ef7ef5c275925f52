/*
 * Fills a recycled list view with every CharacterTable entry, one upgrade cell per character, and
 * re-enables touch half a second after Init and again on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class RacerUpgradeLayer : UpgradeLayer
{
	public UIScrollView m_scrollView;
	public CUIListView m_ListView;

	List<CharacterData> m_data = null;

	/// <summary>
	/// List view callback; m_data must be set by Init before the list view asks for items.
	/// </summary>
	public void OnUpdateItem(int index, GameObject go)
	{
		RacerUprageCell racerUpgradeCell = go.GetComponent<RacerUprageCell>();
		
		if (racerUpgradeCell)
		{
			racerUpgradeCell.Show(m_data[index], m_depth);
		}
	}
	
	public int OnGetItemCount()
	{
		return m_data.Count;
	}
	
	public override void Init(int depth)
	{
		base.Init(depth);
		
		m_data = CharacterTable.Datas;
		
		if (m_ListView != null)
		{
			m_ListView.OnUpdateItem = OnUpdateItem;
			m_ListView.OnGetItemCount = OnGetItemCount;
			m_ListView.Init();
		}

		// Invoke looks up finishedEffect by name, so renaming it breaks the delay.
		Invoke("finishedEffect", .5f);
	}

	void Start()
	{
		if (m_scrollView)
		{
			m_scrollView.panel.UpdateAnchors();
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
