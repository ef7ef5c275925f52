/*
 * Plays the race-start lights. The panel slides in from left to center, three lights come on one
 * second apart, the finished callback runs, and the panel slides out to the right.
 * FinishedTweenPosition is the step between these stages, and m_isStartAction tells apart the
 * arrival at center from the exit.
 */
using UnityEngine;
using System.Collections;
using System;

public class TrafficLightsUI : RHMonoBehaviour
{
	public GameObject[] m_lightObjects;

	public TweenTransform m_tweenTransform;

	public Transform m_leftTrans;
	public Transform m_centerTrans;
	public Transform m_rightTrans;

	private Action m_finishedCallback;
	private int m_index;
	private float m_intervalTime = 1.0f;
	private bool m_isStartAction = true;

	public void Play(Action FinishedCallback)
	{
		// All lights are switched off first, so a replay starts dark.
		reset();
		m_finishedCallback=FinishedCallback;
		m_index = 0;
		m_isStartAction = true;
		if (m_tweenTransform)
		{
			m_tweenTransform.enabled = false;
			m_tweenTransform.from = m_leftTrans;
			m_tweenTransform.to = m_centerTrans;
			m_tweenTransform.ResetToBeginning();
			m_tweenTransform.PlayForward();
		}
		cacheGameObject.SetActive(true);
	}

	public void Hide()
	{
		cacheGameObject.SetActive(false);
	}

	public void FinishedTweenPosition()
	{		
		// The first call, at the end of the slide-in, starts the light sequence. Any later call,
		// after the slide-out, hides the panel.
		if (m_isStartAction)
		{
			m_isStartAction = false;

            if (MRUser.Scene == Scene.TimeAttackGame)
            {
                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "voice_yanus");
            }

			StopAllCoroutines ();
			StartCoroutine(showDelayLights());
		}
		else
		{
			Hide();
		}
	}

	IEnumerator showDelayLights()
	{
		// Needs at least three light objects. The first two lights play "ready_1" and the third
		// plays "ready_start", so the callback runs about three seconds after the slide-in ends.
		while (m_index < 3)
		{
			yield return new WaitForSeconds(m_intervalTime);

			m_lightObjects[m_index].SetActive(true);

			//사운드 재생
			if (m_index < 2)
			{
				SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "ready_1");
			}
			else
			{
				SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "ready_start");
			}

			m_index++;
		}
		
		if (m_finishedCallback != null )
		{
			m_finishedCallback();
		}

		// The short wait lets the callback's work take effect before the exit slide starts.
		yield return new WaitForSeconds(0.01f);
		
		if (m_tweenTransform)
		{
			m_tweenTransform.from = m_centerTrans;
			m_tweenTransform.to = m_rightTrans;
			m_tweenTransform.ResetToBeginning();
			m_tweenTransform.PlayForward();
		}
	}

	void reset()
	{
		for (int i = 0 ; i < m_lightObjects.Length ; i++)
		{
			m_lightObjects[i].SetActive(false);
		}
	}
}
