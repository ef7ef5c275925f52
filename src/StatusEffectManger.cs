/*
 * Plays two in-race status effects: a Spine speed-up animation with its sounds, and a
 * quick-merge-start banner shown for two seconds.
 */
using UnityEngine;

public class StatusEffectManger : UI_Singleton<StatusEffectManger>
{
	public Spine.Unity.SkeletonAnimation m_speedUpEffectSpine;

	public void ShowSpeedUpEffect ()
	{
		if (!DH_Singleton<MRUser>.Instance.EffectEnabled) {
			return;
		}
		
		SoundManager.instance.PlaySound (SoundManager.SoundType.effect, "speedup", false);

		if (m_speedUpEffectSpine) {
			m_speedUpEffectSpine.gameObject.SetActive (true);
			m_speedUpEffectSpine.Initialize (true);
			m_speedUpEffectSpine.state.SetAnimation (0, "animation", false);
			// Any Spine event during the animation plays the "speed" sound, and completion hides
			// the animation object.
			m_speedUpEffectSpine.state.Event += State_Event;
			m_speedUpEffectSpine.state.Complete += State_Complete;
		}
	}

	void State_Event (Spine.TrackEntry trackEntry, Spine.Event e)
	{
		SoundManager.instance.PlaySound (SoundManager.SoundType.effect, "speed", false);
	}

	void State_Complete (Spine.TrackEntry trackEntry)
	{
		if (m_speedUpEffectSpine) {
			m_speedUpEffectSpine.gameObject.SetActive (false);
		}
	}

	public GameObject m_quickMergeStartObject;

	/// <summary>
	/// True while the quick-merge banner is visible, so repeated calls do not replay its sound.
	/// </summary>
	bool isView = false;

	public void ShowQuickMergeStart ()
	{
		if (!isView) {
			isView = true;

			if (m_quickMergeStartObject) {
				m_quickMergeStartObject.SetActive (true);
			}
			
			SoundManager.instance.PlaySound (SoundManager.SoundType.effect, "merge_start", false);
		}
		
		// Each call schedules another hide after 2 seconds; the first one to run cancels all
		// pending ones, so the banner hides 2 seconds after the earliest outstanding call.
		Invoke ("HideQuickMergeStart", 2f);

	}
	
	public void HideQuickMergeStart ()
	{
		if (IsInvoking ("HideQuickMergeStart")) {
			CancelInvoke ("HideQuickMergeStart");
		}

		if (m_quickMergeStartObject) {
			m_quickMergeStartObject.SetActive (false);
		}

		isView = false;
	}
}
