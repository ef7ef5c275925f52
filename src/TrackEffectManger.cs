/*
 * Pools track effect objects by TrackEffectType. Start registers this manager with MRUtil and
 * builds one object per type. Show takes a free object of the requested type, or builds another,
 * then places it at a point or hands it to a car's center or bottom slot, and plays the type's
 * skill sound.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackEffectManger : RHMonoBehaviour {
	public GameObject[] m_trackEffectObjectItems;
	List<TrackEffectObject> m_effects = new List<TrackEffectObject>();

	void Start () {
		MRUtil.SetTrackEffectManger(this);
		// Walks enum values from CarStart while their integer stays below 21, using each as an
		// index into m_trackEffectObjectItems, so the prefab array must line up with the enum.
		for (TrackEffectType i = TrackEffectType.CarStart; (int)i < 21; i++) {
			Util.CreateObject<TrackEffectObject> (cacheTransform, m_trackEffectObjectItems [(int)i], m_effects);
		}
	}

	public void Show(TrackEffectType type, Vector3 pt) {
		// With effects switched off, nothing is shown and no sound plays.
		if (!DH_Singleton<MRUser>.Instance.EffectEnabled) {
			return;
		}
		TrackEffectObject teo = GetTrackEffectObject(type);
		if (teo) {
			teo.Show (pt);
		}
		playSound(type);
	}
	public void Show(TrackEffectType type, CarObject carObject) {
		// TimeAttackMyCar is shown even with effects switched off.
		if (!DH_Singleton<MRUser>.Instance.EffectEnabled && type != TrackEffectType.TimeAttackMyCar) {
			return;
		}
		// A null car skips the effect, but the sound below still plays.
		if (carObject) {
			TrackEffectObject teo = GetTrackEffectObject (type);
			if (teo) {
				if( teo.VAnchor == VAnchor.Center){
					carObject.SetCenterObject(teo);
				} else {
					carObject.SetBottomObject(teo);
				}
				teo.Show();
			}
		}
		playSound(type);
	}

	void playSound(TrackEffectType type) {
		// Types without their own case, such as CarStart and CarFireDust, play nothing.
		switch (type) {
			case TrackEffectType.CarStart:
				break;
			case TrackEffectType.CarFireDust:
				break;
			case TrackEffectType.CarFireBooster:
				SoundManager.instance.PlaySound(SoundManager.SoundType.effect, 	"skill_power", false);//기력회복
				break;
			case TrackEffectType.CarIce:
			case TrackEffectType.SmokeEffect:
			case TrackEffectType.Phoenix:
				SoundManager.instance.PlaySound(SoundManager.SoundType.effect, 	"skill_buff", false);//상태이상회복
				break;
			case TrackEffectType.MusicalNote:
				SoundManager.instance.PlaySound(SoundManager.SoundType.effect, 	"skill_speed", false);//스피드증가
				break;
			case TrackEffectType.DustBoom:
				SoundManager.instance.PlaySound(SoundManager.SoundType.effect, 	"skill_skiny", false);//광휘해제
				break;
			case TrackEffectType.CloneTechnique:
				SoundManager.instance.PlaySound(SoundManager.SoundType.effect, 	"skill_lai", false);//가상의차량
				break;
			case TrackEffectType.StrikeEffect:
				SoundManager.instance.PlaySound(SoundManager.SoundType.effect, 	"skill_big", false);//강타
				break;
			case TrackEffectType.WarpEffect:
				SoundManager.instance.PlaySound(SoundManager.SoundType.effect, 	"skill_pierr", false);//파이어블래스트
				break;
			case TrackEffectType.TemptationEffect:
				SoundManager.instance.PlaySound(SoundManager.SoundType.effect, 	"skill_gold", false);//유혹의베일
				break;
			case TrackEffectType.DragonEffect:
				SoundManager.instance.PlaySound(SoundManager.SoundType.effect, 	"skill_weggis", false);//위그기스용피닉스용
				break;
			case TrackEffectType.BlueFlameEffect:
				SoundManager.instance.PlaySound(SoundManager.SoundType.effect, 	"skill_v", false);//파워업
				break;
			case TrackEffectType.ThunderStormEffect:
				SoundManager.instance.PlaySound(SoundManager.SoundType.effect, 	"skill_arasu", false);//아라스
				break;
			default:
				break;
		}
	}

	public TrackEffectObject GetTrackEffectObject (TrackEffectType type)
	{
		//아직 사용하지 않는 이펙트 객체 중 주어진 타입과 일치하는 것을 반환
		for (int i = 0; i < m_effects.Count; i++) {
			// Cache marks an object as free, and the first free one of the type is returned.
			// Otherwise a new one is built from the type's prefab, with m_effects passed as in
			// Start.
			if (m_effects [i].Type == type && m_effects [i].status == CommonStatus.Cache) {
				return m_effects [i];
			}
		}
		//없을 경우 새로 만든다.
		return Util.CreateObject<TrackEffectObject> (cacheTransform, m_trackEffectObjectItems [(int)type], m_effects);
	}
}
