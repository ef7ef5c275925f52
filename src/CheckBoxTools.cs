/*
 * Keeps one selected item among a set of check boxes. Start gives each item its array position as
 * its index, and onSelect selects the chosen item, unselects the rest and reports the index.
 */
using UnityEngine;
using System;

public class CheckBoxTools : MonoBehaviour {
	public CheckBoxItem[] m_checkBoxItems;

	[System.NonSerialized]
	public Action<int> SelectCallback;
	
	private CheckBoxItem m_selectItem;

	void Start() {
		for ( int i = 0; i < m_checkBoxItems.Length; ++i )
			m_checkBoxItems[i].Index = i;
	}

	public int GetIndex {
		// Reports 0, the first item's index, while nothing is selected.
		get { return m_selectItem ? m_selectItem.Index : 0; }
	}

	public void SelectItem( int index ) {
		for ( int i = 0; i < m_checkBoxItems.Length; ++i ) 
		{
			if( i == index ) {
				m_selectItem = m_checkBoxItems[i];
				m_checkBoxItems[i].Select();
			}
			else {
				m_checkBoxItems[i].Unselect();
			}
		}
	}

	public void onSelect( CheckBoxItem item ) {
		// Choosing the current item again returns early, so the callback fires only on a change.
		if( m_selectItem == item ) {
			return;
		}

		m_selectItem = item;
		
		SelectItem(item.Index);

		if(SelectCallback != null) {
			SelectCallback(item.Index);
		}
	}
}
