/*
 * Plays the PvP lap announcement. It picks a sound and label text from the number of laps
 * remaining, then restarts every tween found on the effect objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvpLapEffectManager : RHMonoBehaviour
{
	public GameObject[] m_effectObjects;
	public UILabel m_lapLabel;
	public UILabel m_textLabel;
	public AlignTools m_alignTools;

	/// <summary>
	/// Filled once in Start from every UITweener component on m_effectObjects; Play relies on Start
	/// having already run.
	/// </summary>
	List<UITweener> m_tweens = new List<UITweener>();

	void Start ()
	{
		for (int i=0; i<m_effectObjects.Length; ++i) {
			UITweener[] tweens = m_effectObjects [i].GetComponents<UITweener>();
			m_tweens.AddRange (tweens);
		}
	}

	public void Play (int lap)
	{
		// Laps remaining. With a total goal of 3 and lap 1, value is 2: "lap_2" plays and the
		// labels read "2" and "laps to go!". A value of 1 shows the final-lap text and hides the
		// number label.
		int value = Config.CONST_MAX_PVP_TOTAL_GOAL - lap;
		SoundManager.instance.PlaySound (SoundManager.SoundType.effect, string.Format ("lap_{0}", value), false);
		Debug.Log (value);
		if (value == 1) {
			SoundManager.instance.PlaySound (SoundManager.SoundType.effect, "audience", false);
			if (m_textLabel) {
				m_textLabel.text = "Final lap!";
			}
		} else {
			if (m_lapLabel) {
				m_lapLabel.text = string.Format ("{0}", value);
			}
			if (m_textLabel) {
				m_textLabel.text = "laps to go!";
			}
		}

		if (m_lapLabel) {
			m_lapLabel.cachedGameObject.SetActive (value != 1);
		}
		if (m_alignTools) {
			m_alignTools.SetAllign ();
		}

		for (int i=0; i<m_effectObjects.Length; ++i) {
			m_effectObjects [i].SetActive (true);
		}
		for (int i=0; i<m_tweens.Count; ++i) {
			m_tweens [i].ResetToBeginning ();
			m_tweens [i].PlayForward ();
		}
	}
}
