/*
 * Keeps one copy of the item prefab for each item reported by OnGetItemCount, stacked downward
 * m_itemSize apart, and lets OnUpdateItem fill each one. The count is 0 while OnGetItemCount is
 * unset.
 */
using UnityEngine;
using System.Collections.Generic;

public class CUIListView : RHMonoBehaviour {
	public GameObject m_itemPrefab;
	public float m_itemSize = 100f;

	[System.NonSerialized]
	public System.Action<int, GameObject> OnUpdateItem;
	[System.NonSerialized]
	public System.Func<int> OnGetItemCount;

	private List<GameObject> m_items = new List<GameObject>();

	public void Init() {
		for( int i = 0; i < m_items.Count; ++i ) {
			Destroy(m_items[i]);
		}
		m_items.Clear();

		// A template that sits under this list is hidden so that only its copies show.
		if( m_itemPrefab && m_itemPrefab.transform.parent == cacheTransform ) {
			m_itemPrefab.SetActive(false);
		}

		Refresh();
	}

	public void Refresh() {
		int count = OnGetItemCount != null ? OnGetItemCount() : 0;

		while( m_items.Count > count ) {
			Destroy(m_items[m_items.Count - 1]);
			m_items.RemoveAt(m_items.Count - 1);
		}

		while( m_items.Count < count && m_itemPrefab ) {
			GameObject newObj = GameObject.Instantiate(m_itemPrefab, cacheTransform) as GameObject;
			newObj.name = string.Format("{0}_{1}", m_itemPrefab.name, m_items.Count);
			// Example: the third item, index 2, with m_itemSize 100 sits at y -200.
			newObj.transform.localPosition = new Vector3(0f, -m_itemSize * m_items.Count, 0f);
			newObj.transform.localScale = Vector3.one;
			newObj.SetActive(true);
			m_items.Add(newObj);
		}

		// Every item is updated, including the ones kept from earlier.
		for( int i = 0; i < m_items.Count; ++i ) {
			if( OnUpdateItem != null ) {
				OnUpdateItem(i, m_items[i]);
			}
		}
	}
}
