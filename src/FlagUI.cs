/*
 * Flag effect driven by Status: Show moves it from Cache to Play, activates it and rewinds its
 * tweens, Play sounds skill_buff and runs them forward, and Hide deactivates it back to Cache.
 */
using UnityEngine;

public class FlagUI : RHMonoBehaviour
{
	public UITweener[] m_tweener;
	public CommonStatus Status = CommonStatus.Cache;

	public void Show()
	{
		// Ignored unless cached, so a second Show does not rewind tweens that are already running.
		if( Status == CommonStatus.Cache )
		{
			Status = CommonStatus.Play;
			cacheGameObject.SetActive(true);

			for( int i = 0; i < m_tweener.Length; i++ )
			{
				m_tweener[i].ResetToBeginning();
			}
		}
	}

	public void Play()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "skill_buff", false);

		for( int i = 0; i < m_tweener.Length; i++ )
		{
			m_tweener[i].PlayForward();
		}
	}

	public void Hide()
	{
		cacheGameObject.SetActive(false);
		Status = CommonStatus.Cache;
	}
}
