/*
 * Activates the object and plays every tweener forward, then plays them all in reverse after
 * hideDelayTime seconds; a delay of zero or less leaves them shown. Hide only reverses the tweens
 * and does not deactivate the object.
 */
using UnityEngine;

//플레이시 delay 이후 Hide된다.
public class TweenAnimations : RHMonoBehaviour
{
	public UITweener[] m_tweener;

	public void Play(float hideDelayTime)
	{
		cacheGameObject.SetActive(true);
		for (int i = 0; i < m_tweener.Length; i++)
		{
			m_tweener[i].PlayForward();
		}

		if (0 < hideDelayTime)
		{
			Invoke("Hide", hideDelayTime);
		}
	}

	public void Hide()
	{
		for (int i = 0; i < m_tweener.Length; i++)
		{
			m_tweener[i].PlayReverse();
		}
	}
}
