/*
 * Creates count copies of the item prefab under the grid, repositions it once and returns the new
 * objects. Returns null when the grid or prefab is unset, and an empty list when count is zero or
 * less.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollViewGrid : RHMonoBehaviour {
 
	public UIScrollView scrollView;
	public GameObject scrollViewItem;
	public UIGrid m_grid;

	public void reposition() {
		if( m_grid ) {
			m_grid.Reposition();
		}
	}

	public List<GameObject> Create( int count ) {

		if( m_grid && scrollViewItem ) {
			List<GameObject> list = new List<GameObject>();

			for( int i = 0; i < count; ++i) {
				GameObject newObj = GameObject.Instantiate(scrollViewItem) as GameObject;

				if( newObj ) {
					newObj.transform.parent = m_grid.transform;
					newObj.transform.localScale = Vector3.one;

					list.Add(newObj);
				}
			}

			reposition();

			return list;
		}

		return null;
	}
}
