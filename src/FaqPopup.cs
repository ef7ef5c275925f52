/*
 * Creates one FaqCell per FAQ table entry under the grid at Start; nothing later clears or
 * rebuilds the cells.
 */
using UnityEngine;

public class FaqPopup : PopupUI
{
	public ScrollViewGrid m_grid;

	void Start ()
	{
		if (m_grid) {
			for (int i = 0; i < FaqTable.Datas.Count; i++) {
				FaqCell cell = Util.CreateObject<FaqCell> (m_grid.cacheTransform, m_grid.scrollViewItem, null);
				if (cell) {
					cell.Show (FaqTable.Datas [i]);
				}
			}
		}
	}
}
