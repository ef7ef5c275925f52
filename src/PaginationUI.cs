/*
 * Creates one page dot per page under a grid and keeps one dot lit. Select ignores an index that
 * is out of range or already selected. PreviousSelect and NextSelect step through Select by one.
 */
using UnityEngine;
using System.Collections.Generic;

public class PaginationUI : MonoBehaviour {
	public UIGrid m_grid;
	public GameObject m_item;

	private int m_total;
	private int m_selectIndex;

	private List<PaginationItemUI> m_items = new List<PaginationItemUI>();

	public void Show( int total, int selectIdx ) {
		m_total = total;
		m_selectIndex = selectIdx;

		if( m_item && m_grid ) {
			for ( int i =0; i < total; ++i ) {
				GameObject newObj = GameObject.Instantiate( m_item ) as GameObject;

				newObj.transform.parent = m_grid.transform;
				newObj.transform.localScale = Vector3.one;

				PaginationItemUI paginationUI = newObj.GetComponent<PaginationItemUI>();

				if( paginationUI ) {
					paginationUI.Show( i == m_selectIndex);
					m_items.Add(paginationUI);
				}
			}
			
			m_grid.Reposition();
		}
	}

	public void Select( int index ) {
		// Example: with total 5 and index 4 selected, NextSelect asks for 5. That index fails
		// m_total <= index and is ignored, so the last dot stays lit.
		if(m_selectIndex == index || 0 > index || m_total <= index) {
			return;
		}

		m_items[m_selectIndex].Unselect();
		m_items[index].Select();

		m_selectIndex = index;
	}

	public void PreviousSelect() {
		Select(m_selectIndex-1);
	}

	public void NextSelect() {
		Select(m_selectIndex+1);
	}
}
