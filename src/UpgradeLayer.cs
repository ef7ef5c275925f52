/*
 * Base for upgrade layers that stores a depth for subclasses and toggles visibility.
 */
using UnityEngine;

public class UpgradeLayer : RHMonoBehaviour
{
	protected int m_depth;

	public virtual void Init (int depth)
	{
		m_depth = depth;
	}

	public void SetVisible(bool b)
	{
		cacheGameObject.SetActive(b);
	}
}
