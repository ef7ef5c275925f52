/*
 * Plays one track effect made of optional tweens, a Spine animation and a particle system. Show
 * sets Play and starts all of them. A non-looping Spine animation ends in Hide when it completes,
 * and a particle ends in Hide after its duration.
 */
using System;
using UnityEngine;
using Spine.Unity;

public class TrackEffectObject : RHMonoBehaviour {
	[Header("Spine")]
	public SkeletonAnimation m_spine;
	public bool SpineLoop;

	[Header("Tween")]
	public UITweener[] m_tweeners;

	[Header("Particle")]
	public ParticleSystem m_particle;

	[HideInInspector]
	public Action<TrackEffectObject> OnHide;

	public CommonStatus status = CommonStatus.Cache;

	public TrackEffectType Type = TrackEffectType.None;
	public VAnchor VAnchor = VAnchor.Bottom;
	public string m_animationName = "animation";

	public void Show (Vector3 pt) {
		cacheTransform.position = pt;
		Show ();
	}

	public void Show () {
		status = CommonStatus.Play;
		for (int i = 0; i < m_tweeners.Length; i++) {
			m_tweeners [i].ResetToBeginning ();
			m_tweeners [i].PlayForward ();
		}

		cacheGameObject.SetActive(true);

		if (m_spine) {
			m_spine.Initialize (true);
			m_spine.state.SetAnimation (0, m_animationName, SpineLoop);

			if (!SpineLoop) {
				m_spine.state.Complete += State_Complete;
			}
		}

		if ( m_particle) {
			m_particle.Play();
			// Hide cancels this timer, so an early Hide does not fire a second one.
			Invoke("_hide",  m_particle.duration );
		}
	}
	
	void _hide(){
		Hide(); 
	}

	public void Hide (bool clear = false) {

		if(IsInvoking("_hide")){
			CancelInvoke ("_hide");
		}
		status = CommonStatus.Cache;
		cacheGameObject.SetActive (false);
		
		// Hide(true) returns the object to Cache without calling OnHide.
		if( !clear){
			if( null != OnHide){
				OnHide (this);
			}
		}
	}
	
	void State_Complete (Spine.TrackEntry trackEntry) {
		Hide();
	}
}
