/*
 * A garage slot that holds a car, a car box, or neither (isEmpty). SetCarBox shows the box Spine
 * and schedules OpenCarBox after Config.AUTO_OPEN_CAR_BOX_SEC, and a click can open it sooner.
 * Opening records achievement and quest progress, asks the box manager for a car and places it
 * through SetCar, which also hands the car its slot index. Refresh draws the sprite, racing icon,
 * grade, character and stat grade from the car's state. Press, drag and release handlers run a
 * one-second hold timer for the info popup and otherwise start a drag through the drag manager.
 */
using UnityEngine;
using Spine.Unity;

public class CarSlot : DragSpot
{
	#region u3d property

	[Header("")]
	public UISprite m_carSprite;
	public GameObject m_lockObject;
	public TweenScale m_tweenScale;
	public GameObject m_racingIconObject;
	public GradeUI m_gradeUI;
	public StatGradeUI m_statGradeUI;

	[Header("Effect")]
	public SkeletonAnimation m_mergeEffectSpine;
	public SkeletonAnimation m_appearCarEffectSpine;
	
	[Header("Box")]
	public SkeletonAnimation m_boxSpine;
	public SkeletonAnimation m_boxOpenEffectSpine;
	public SkeletonAnimation m_boxOpenEffectSpine2;

	[Header("Alert")]
	public GameObject m_alertObject;
	public UILabel m_alertLabel;
	
	[Header("Character")]
	public UISprite m_characterSprite;


	public System.Action<CarSlot> OnClick;
	#endregion

	#region property
	
	/// <summary>
	/// Passed to every car placed here so the car knows its slot.
	/// </summary>
	public int SlotIndex;
	public int TeamID;
	
	public GarageType Type = GarageType.None;

	Car m_car;
	public Car car { get { return m_car; } }
	
	CarBox m_carBox;

	/// <summary>
	/// Set by Show together with the lock object's visibility.
	/// </summary>
	[HideInInspector] public bool isLock;       //잠금상태
	/// <summary>
	/// Becomes true once the one-second hold fires, after which onDragStart no longer starts a drag
	/// for this press.
	/// </summary>
	bool m_isShowCarInfo;

	/// <summary>
	/// A slot whose box is still unopened is not empty even though it has no car yet.
	/// </summary>
	public bool isEmpty { get { return !m_car && !m_carBox; } }
	#endregion

	#region main

	public void SetCar(Car car)
	{
		m_car = car;
		if(car)
		{
			car.SetSlotIndex(SlotIndex);
		}

		Refresh();
	}

	public void SetCarBox(CarBox box, bool appearAnimation)
	{
		m_carBox = box;
		if(box)
		{
			ShowCarBox(box.Data.BoxType, appearAnimation);

			// Restarting the timer makes each new box wait the full delay, even if an earlier
			// box's timer was pending.
			if(IsInvoking("OpenCarBox")) CancelInvoke("OpenCarBox");
			Invoke("OpenCarBox", Config.AUTO_OPEN_CAR_BOX_SEC);
		}
	}

	public void OpenCarBox()
	{
		// Cancels the pending automatic open so a click-triggered open does not run again later;
		// the m_carBox check makes any further call do nothing.
		if(IsInvoking("OpenCarBox")) CancelInvoke("OpenCarBox");

		if(m_carBox)
		{
			if(m_carBox.Data)
			{
				DH_Singleton<AchievementManager>.Instance.AddAchievementValue(AchievementType.OpenCarBox, 1, m_carBox.Data.id);
				DH_Singleton<QuestManager>.Instance.AddQuestValue(QuestType.OpenCarBox, 1, m_carBox.Data.id);

			}

			// Progress is counted before the box opens, and the returned car replaces whatever car
			// the slot held.
			Car car = DH_Singleton<CarBoxManager>.Instance.OpenCarBox(m_carBox);
			SetCar(car);
			// Clearing the box after SetCar lets isEmpty and onClick treat the slot as a car slot
			// from now on.
			m_carBox = null;

			
			AnimationOpenBoxEffect();
			if(m_boxSpine) m_boxSpine.gameObject.SetActive(false);
		}
	}

	

	/// <summary>
	/// Only the car is dropped; a pending box stays.
	/// </summary>
	public void Clear()
	{
		m_car = null;

		Refresh();
	}

	public void Show(Vector2 pt, Vector3 scale,bool isLock)
	{
		cacheGameObject.SetActive(true);
		cacheTransform.localPosition = pt;
		cacheTransform.localScale = scale;
		this.isLock = isLock;

		if(m_lockObject)
		{
			m_lockObject.SetActive(isLock);
		}
	}

	public void ShowAnimation(Vector3 toScale)
	{
		if(m_tweenScale)
		{
			m_tweenScale.to = toScale;
			m_tweenScale.ResetToBeginning();
			m_tweenScale.PlayForward();
		}
	}

	public void Hide()
	{
		cacheGameObject.SetActive(false);
	}

	/// <summary>
	/// Each call restarts the one-second hide timer, so repeated alerts stay up for one second
	/// after the latest one.
	/// </summary>
	public void ShowAlert(string s)
	{
		if(IsInvoking("HideAlert")) CancelInvoke("HideAlert");

		if(m_alertLabel)
		{
			m_alertLabel.text = s;
		}

		if(m_alertObject)
		{
			m_alertObject.SetActive(true);
		}

		Invoke("HideAlert", 1.0f);
	}

	public void HideAlert()
	{
		if(IsInvoking("HideAlert")) CancelInvoke("HideAlert");

		if(m_alertObject)
		{
			m_alertObject.SetActive(false);
		}
	}

	public void Refresh()
	{
		if(m_carSprite)
		{
			m_carSprite.cachedGameObject.SetActive(m_car && m_car.Data);
		
			if(m_car)
			{
				Color color = m_carSprite.color;
				// A racing (Play) car is drawn at 0.6 alpha; any other status is fully opaque.
				color.a = (m_car.Status == CarStatus.Play) ? 0.6f : 1.0f;
				m_carSprite.color = color;
			}
		}

		if(m_racingIconObject)
		{
			m_racingIconObject.SetActive(m_car && m_car.Status == CarStatus.Play);
		}

		if(m_car && m_car.Data)
		{
			Util.SetUISpriteFileName(m_carSprite, m_car.Data.IconFileName);
			m_carSprite.cachedTransform.localScale = Vector3.one * m_car.Data.IconScale;

			if(m_car.Character)
			{
				// The sprite name comes from the character data id, e.g. id 3 gives
				// "upgrade_team_cha_3".
				Util.SetUISpriteFileName(m_characterSprite, string.Format("upgrade_team_cha_{0}", m_car.Character.Data.id));
			}

			if(m_gradeUI)
			{
				m_gradeUI.Show(m_car.Data.Grade);
			}
		}
		else
		{
			if(m_gradeUI)
			{
				m_gradeUI.Hide();
			}
		}

		if(m_characterSprite)
		{
			m_characterSprite.cachedGameObject.SetActive(m_car && m_car.Character);
		}

		if(m_statGradeUI)
		{
			// The stat grade is shown only for cars whose data uses random stats.
			if(m_car && m_car.Data && m_car.Data.CarStatsType == CarStatsType.Random)
			{
				m_statGradeUI.Show(MRUtil.GetCarStatGradeString(m_car.StatGrade));
			}
			else
			{
				m_statGradeUI.Hide();
			}
		}
	}

	public void AnimationMergeEffect()
	{
		if(m_mergeEffectSpine)
		{
			m_mergeEffectSpine.gameObject.SetActive(true);
			m_mergeEffectSpine.Initialize(true);
			m_mergeEffectSpine.state.SetAnimation(0, "animation", false);
		}
	}

	public void AnimationOpenBoxEffect()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "box_open");

		if(m_boxOpenEffectSpine)
		{
			// The skin is reset to "default" because AnimationOpenSlotEffect reuses this Spine
			// with the "normal" or "hero" skin.
			m_boxOpenEffectSpine.initialSkinName = "default";
			m_boxOpenEffectSpine.gameObject.SetActive(true);
			m_boxOpenEffectSpine.Initialize(true);
			m_boxOpenEffectSpine.state.SetAnimation(0, "animation", false);
		}

		if(m_boxOpenEffectSpine2)
		{
			m_boxOpenEffectSpine2.gameObject.SetActive(true);
			m_boxOpenEffectSpine2.Initialize(true);
			m_boxOpenEffectSpine2.state.SetAnimation(0, "animation", false);
		}
	}

	public void AnimationOpenSlotEffect()
	{
		if(m_boxOpenEffectSpine)
		{
			m_boxOpenEffectSpine.initialSkinName = Type == GarageType.Normal ? "normal" : "hero";
			m_boxOpenEffectSpine.gameObject.SetActive(true);
			m_boxOpenEffectSpine.Initialize(true);
			m_boxOpenEffectSpine.state.SetAnimation(0, "animation", false);
		}
	}

	public void AnimationAppearCarEffect()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "car_appear");

		if(m_appearCarEffectSpine)
		{
			m_appearCarEffectSpine.gameObject.SetActive(true);
			m_appearCarEffectSpine.Initialize(true);
			m_appearCarEffectSpine.state.SetAnimation(0, "animation", false);
		}
	}

	public void ShowCarBox(BoxType type, bool appearAnimation)
	{
		if(m_boxSpine)
		{
			m_boxSpine.gameObject.SetActive(true);
			// Skin names are the box type's enum value plus one, e.g. value 0 uses skin "1".
			m_boxSpine.initialSkinName = ((int)type + 1).ToString();
			m_boxSpine.Initialize(true);

			m_boxSpine.state.Event += State_Event;

			if(appearAnimation)
			{
				// With appearAnimation, "appear" plays once and "idle" loops after it; otherwise
				// "idle" loops straight away.
				m_boxSpine.state.SetAnimation(0, "appear", false);
				m_boxSpine.state.AddAnimation(0, "idle", true, 0.0f);
			}
			else
			{
				m_boxSpine.state.SetAnimation(0, "idle", true);
			}
		}
	}

	/// <summary>
	/// Plays the "box" sound on every Spine event raised by the box animation.
	/// </summary>
	void State_Event (Spine.TrackEntry trackEntry, Spine.Event e)
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "box");
	}

	#endregion

	#region event

	public void onClick()
	{
		// A box takes priority, so a click opens it rather than acting on any car.
		if(m_carBox)
		{
			OpenCarBox();
		}
		else if(car && car.Status == CarStatus.Play)
		{
			// A racing car is pulled back: its status becomes Wait, it is removed from the game
			// layer, and a return animation runs from its on-track position to this slot.
			car.SetStatus(CarStatus.Wait);

			CarObject carObject = UI_Singleton<GameLayer>.Instance.OutCar(car);
			if(carObject)
			{
				UI_Singleton<DragManager>.Instance.ShowReturnAnimation(this, carObject.cacheTransform.position);
			}

			Refresh();
		}

		// Listeners are notified after either branch, and also when the click changed nothing.
		if(OnClick!=null)
		{
			OnClick(this);
		}
	}

	#endregion


	#region DraggableObject

	public void onDragStart()
	{
		if(IsInvoking("showCarInfo")) CancelInvoke("showCarInfo");

		// Cancelling the hold timer means a drag started before one second prevents the info
		// popup; racing cars, and presses whose hold already fired, never start a drag.
		if(m_isShowCarInfo == false && car && car.Status != CarStatus.Play)
		{			
			if(m_carSprite)
			{
				Color color = m_carSprite.color;
				color.a = 0.6f;
				m_carSprite.color = color;
			}

			UI_Singleton<DragManager>.Instance.ShowDragObject(this);
		}
	}

	public void onPress()
	{
		m_isShowCarInfo = false;

		Debug.Log("OnPress");

		// Each press clears the hold flag and schedules showCarInfo one second later; onRelease
		// and onDragStart cancel it.
		Invoke("showCarInfo", 1.0f);
	}

	public void onRelease()
	{
		Debug.Log("onRelease");

		if(IsInvoking("showCarInfo")) CancelInvoke("showCarInfo");

	}

	void showCarInfo()
	{
		if(IsInvoking("showCarInfo")) CancelInvoke("showCarInfo");
		m_isShowCarInfo = true;


		// Only Rare garage cars open the info popup, but the hold still sets the flag for other
		// cars, so their drag is blocked for this press.
		if(car && car.Data.Type == GarageType.Rare)
		{
			CarInfoPopupData param = new CarInfoPopupData(car, false);
			PopupUI.ShowPopup(PopupType.CarInfoPopup, param);
		}
	}

	#endregion
}
