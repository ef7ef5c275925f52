/*
 * Shows a grade as stars: the first count star objects are turned on and the rest off, then the
 * grid is laid out again, so Show(3) with five stars leaves 3 visible.
 */
using UnityEngine;

public class GradeUI : RHMonoBehaviour
{
	public UIGrid m_grid;
	public GameObject[] m_starts;

	public void Show(int count)
	{
		cacheGameObject.SetActive(true);

		for( int i = 0; i < m_starts.Length; i++ )
		{
			m_starts[i].SetActive(i < count);
		}

		if( m_grid )
		{
			m_grid.Reposition();
		}
	}

	public void Hide()
	{
		cacheGameObject.SetActive(false);
	}
}
