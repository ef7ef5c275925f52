/*
 * Drives a decoration that slides in and out by tween. Play moves it from StartTrans to WaitTrans
 * over 13 seconds and starts a looping drone sound. FinishedTweenPosition is the end step shared
 * by both legs, and Hide slides the object from WaitTrans to HideTrans over 5 seconds. m_isHide
 * tells the end step which leg has just ended, and clicking opens a popup whose confirm callback
 * retires the object early.
 */
using UnityEngine;

public class DecorationObject : RHMonoBehaviour {
	private bool m_isHide;
	public Transform StartTrans;
	public Transform WaitTrans;
	public Transform HideTrans;
	public TweenPosition m_tweenPosition;

	public CommonStatus status = CommonStatus.Cache;

	public void Hide() {
		if (IsInvoking("Hide")) {
			CancelInvoke("Hide");
		}

		if (m_tweenPosition) {
			// Placing the transform at each anchor and then reading localPosition turns the
			// anchor's world point into the local coordinates the tween uses; the object is left
			// at the tween's from point.
			cacheTransform.position = HideTrans.TransformPoint(0f, 0f, 0f);
			m_tweenPosition.to = cacheTransform.localPosition;
			cacheTransform.position = WaitTrans.TransformPoint(0f, 0f, 0f);
			m_tweenPosition.from = cacheTransform.localPosition;
			m_tweenPosition.duration = 5;
			m_tweenPosition.ResetToBeginning();
			m_tweenPosition.PlayForward();
		}
	}

	public void Play() {
		status = CommonStatus.Play;
		m_isHide = false;

		if (m_tweenPosition) {
			cacheTransform.position = WaitTrans.TransformPoint(0f, 0f, 0f);
			m_tweenPosition.to = cacheTransform.localPosition;
			cacheTransform.position = StartTrans.TransformPoint(0f, 0f, 0f);
			m_tweenPosition.from = cacheTransform.localPosition;
			m_tweenPosition.duration = 13;
			m_tweenPosition.ResetToBeginning();
			m_tweenPosition.PlayForward();
		}
		cacheGameObject.SetActive(true);
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "drone", true);
	}

	public void FinishedTweenPosition() {
		if (!m_isHide) {
			Invoke("Hide", 60);
			m_isHide = true;
		} else {
			status = CommonStatus.Cache;
			cacheGameObject.SetActive(false);
			SoundManager.instance.StopSound(SoundManager.SoundType.effect, "drone");
		}
	}

	public void onClick() {
		SoundManager.instance.StopSound(SoundManager.SoundType.effect, "drone");
		PopupUI.ShowPopup(PopupType.DronePopup, null, () => {
			if (IsInvoking("Hide")) {
				CancelInvoke("Hide");
			}

			status = CommonStatus.Cache;
			cacheGameObject.SetActive(false);
			DH_Singleton<QuestManager>.Instance.AddQuestValue(QuestType.DroneTouch, 1);
			DH_Singleton<AchievementManager>.Instance.AddAchievementValue(AchievementType.DroneTouch, 1);
		});
	}

}
