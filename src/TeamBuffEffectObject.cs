/*
 * Pooled team buff effect. Show restarts every tween and activates the object only from Cache;
 * Hide deactivates it, returns it to Cache and then calls OnHide so its owner can free its own
 * state.
 */
using UnityEngine;

public class TeamBuffEffectObject : RHMonoBehaviour {
	public int ID;
	public UITweener[] m_tweens;	// array of tweeners : alpha, position, rotation, highlight

	public System.Action<TeamBuffEffectObject> OnHide;

	public CommonStatus status = CommonStatus.Cache;

	public void Show() {
		if (status == CommonStatus.Cache) {
			status = CommonStatus.Play;
			for (int i = 0; i < m_tweens.Length; i++) {
				m_tweens[i].ResetToBeginning();
				m_tweens[i].PlayForward();
			}

			cacheGameObject.SetActive(true);
		}
	}

	public void Hide() {
		cacheGameObject.SetActive(false);
		status = CommonStatus.Cache;
		
		if (null != OnHide) {
			OnHide(this);
		}
	}
}
