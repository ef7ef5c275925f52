/*
 * Base layer that stores a draw depth for subclasses, toggles its own visibility and clamps its
 * scroll view within bounds.
 */
using UnityEngine;

public class ShopLayer : RHMonoBehaviour
{
	public UIScrollView m_scrollView;

	protected int m_depth = 0;

	public virtual void Init(int depth)
	{
		m_depth = depth;
	}

	public void SetVisible(bool b)
	{ 
		cacheGameObject.SetActive(b);
	}

	protected void scrollAlign()
	{
		if(m_scrollView)
		{
			m_scrollView.RestrictWithinBounds(false, false, true);
		}
	}
}
