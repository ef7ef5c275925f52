/*
 * Runs the garage panel: a menu whose index picks one of several GarageLayer views, an opening
 * animation, and merging of cars between slots. Show starts the height tween. FinishedTweenHeight
 * then plays the open sound and scale tweens, and FinishedTweenHeight2 shows the chosen layer with
 * true; Hide resets all of this. Slot lookups turn a GarageType and team ID into a layer index. An
 * auto-merge coroutine, restarted by OnChangeAutoMergeBuff, merges two waiting cars of the same ID
 * at the AutoFusion buff's interval.
 */
using UnityEngine;
using System.Collections;
using Firebase.Analytics;

public class GarageUI : UI_Singleton<GarageUI>
{
	public GarageLayer[] m_layers;
	public dhToggleButtonsB m_menu;
	public GameObject m_layerObject;
	public GameObject m_touchObject;

	[Header("Open Effect")]
	public TweenHeight m_tweenHeight;
	public UISprite m_bgSprite;
	public Transform m_topTrans;
	public TweenScale[] m_openEffectTweenScales;

	[Header("Saved Reward")]
	public GameObject m_savedRewardObject;

	/// <summary>
	/// Last selected layer, kept so FinishedTweenHeight2 can show it again once the panel has
	/// opened.
	/// </summary>
	private int m_menuIndex;

	public void Init()
	{
		if( m_menu )
		{
			m_menu.SetSelectIndex(0);
			// A menu change plays the main button sound before switching layers.
			m_menu.OnChange = (index) =>
			{
				SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);

				selectLayer(index);
			};
		}

		for( int i = 0; i < m_layers.Length; i++ )
		{
			m_layers[i].Init();
		}

		OnChangeAutoMergeBuff();

		RefreshSavedReward();
	}

	public void SelectMenu(int index)
	{
		if( m_menu )
		{
			m_menu.SetSelectIndex(index);
		}

		selectLayer(index);
	}

	private void selectLayer(int index)
	{
		m_menuIndex = index;

		for( int i = 0; i < m_layers.Length; i++ )
		{
			if( i == index )
			{
				// Passes false here; FinishedTweenHeight2 passes true for the same layer after the
				// open tween.
				m_layers[i].Show(false);
			}
			else
			{
				m_layers[i].Hide();
			}
		}
	}

	public void Show()
	{
		if( m_layerObject )
		{
			m_layerObject.SetActive(true);
		}

		if( m_touchObject )
		{
			m_touchObject.SetActive(false);
		}

		if( m_tweenHeight )
		{
			m_tweenHeight.ResetToBeginning();
			m_tweenHeight.PlayForward();
		}
	}

	public void Hide()
	{
		if( m_layerObject )
		{
			m_layerObject.SetActive(false);
		}

		if( m_touchObject )
		{
			m_touchObject.SetActive(true);
		}

		for( int i = 0; i < m_layers.Length; i++ )
		{
			m_layers[i].Hide();
		}

		if( m_tweenHeight && m_bgSprite )
		{
			// Puts the background back at the tween's starting height so the next Show grows from
			// that size.
			m_bgSprite.height = (int) m_tweenHeight.from;
		}

		if( m_topTrans )
		{
			Vector3 pos = m_topTrans.localPosition;
			// Restores the top bar's fixed resting height.
			pos.y = (108f + 6f);
			m_topTrans.localPosition = pos;
		}

		// 오픈 트윈 이펙트
		for( int j = 0; j < m_openEffectTweenScales.Length; j++ )
		{
			// Each scale effect is rewound and then disabled, so it waits for FinishedTweenHeight
			// to play it forward.
			m_openEffectTweenScales[j].ResetToBeginning();
			m_openEffectTweenScales[j].PlayReverse();
			m_openEffectTweenScales[j].enabled = false;
		}

		// Logs garagehid_btn to Firebase only once per install; the PlayerPrefs flag stops later
		// hides from logging.
		if (Config.IsFirebaseEnabled && PlayerPrefs.GetInt (Config.FIREBASE_CLICK_BUTTON_GARAGE_HIDE, 0) == 0) {
			FirebaseAnalytics.LogEvent ("garagehid_btn", "percent", 1d);
			PlayerPrefs.SetInt (Config.FIREBASE_CLICK_BUTTON_GARAGE_HIDE, 1);
		}
	}

	public void FinishedTweenHeight()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "popup_open", false);

		for( int i = 0; i < m_openEffectTweenScales.Length; i++ )
		{
			m_openEffectTweenScales[i].PlayForward();
		}
	}

	public void FinishedTweenHeight2()
	{
		for( int i = 0; i < m_layers.Length; i++ )
		{
			if( i == m_menuIndex )
			{
				m_layers[i].Show(true);
			}
			else
			{
				m_layers[i].Hide();
			}
		}
	}

	public override void Refresh()
	{
		base.Refresh();

		for( int i = 0; i < m_layers.Length; i++ )
		{
			m_layers[i].Refresh();
		}
	}

	public CarSlot GetCarSlot(GarageType type, int teamID, int slotIndex)
	{
		// Team layers follow the type's index: team 0 or 1 maps to the type itself and team n to
		// type + n - 1, so type 2 with team 3 gives layer 4; an index past the array returns null.
		int index = (int)type + (0 < teamID ? teamID - 1 : 0);

		if( m_layers.Length > index )
		{
			return m_layers[index].GetCarSlot(slotIndex);
		}

		return null;
	}

	// ignoreSlotIndex -1 이상 값이면 해당 슬롯 제외 차량 검색, -1 이면 ignore 안함.
	public CarSlot GetCarSlot(GarageType type, int carID, int ignoreSlotIndex, CarStatus status)
	{
		// Searches only the layer at the type's own index, whatever the team.
		if( m_layers.Length > (int)type )
		{
			return m_layers[(int)type].GetCarSlotWithCarID(carID, ignoreSlotIndex, status);
		}

		return null;
	}

	public CarSlot GetCarSlotWithCarKey(GarageType type, int teamID, int carKey)
	{
		int index = (int)type + (0 < teamID ? teamID - 1 : 0);

		if( m_layers.Length > index )
		{
			return m_layers[index].GetCarSlotWithCarKey(carKey);
		}

		return null;
	}

	private void OnChangeAutoMergeBuff()
	{
		StopAllCoroutines();

		StartCoroutine(AutoMergeCarCoroutine());
	}

	/// <summary>
	/// The AutoFusion buff is read once per start, so a new interval applies only after
	/// OnChangeAutoMergeBuff restarts the coroutine; without the buff at enchant level 1 or above
	/// it ends at once.
	/// </summary>
	private IEnumerator AutoMergeCarCoroutine()
	{
		Buff buff = DH_Singleton<BuffManager>.Instance.GetBuff(SkillType.AutoFusion);
		if( buff && 0 < buff.EnchantLevel )
		{
			Debug.Log(buff.Value);

			while(true)
			{
				yield return new WaitForSeconds(buff.Value);

				AutoMergeCar();
			}
		}

		StopAllCoroutines();
	}

	public void AutoMergeCar()
	{
		Debug.Log("AutoMergeCar" + System.DateTime.Now);

		// A positive ID is the car to fuse; zero or less shows the fusion warning instead.
		int id = DH_Singleton<CarManager>.Instance.GetValidFusionCarID();
		if( 0 < id )
		{
			CarSlot slot1 = GetCarSlot(GarageType.Normal, id, -1, CarStatus.Wait);
			if( slot1 )
			{
				// Excluding slot1's index makes the second search find a different Wait slot
				// holding the same car ID.
				CarSlot slot2 = GetCarSlot(GarageType.Normal, id, slot1.SlotIndex, CarStatus.Wait);
				if( slot2 )
				{
					MergeCar(slot1, slot2, true);
				}
			}
		}
		else
		{
			UI_Singleton<AlertManager>.Instance.Show(AlertType.Warning, LangPack.Get("AlertWarningFusionCar"));
		}
	}

	public Car MergeCar(CarSlot slot1, CarSlot slot2, bool isAuto = false)
	{
		// The first merge of two nightmare-team cars on this device shows an FAQ popup and returns
		// null without merging; the saved flag lets later merges go through.
		if (PlayerPrefs.GetInt (Config.SAVE_FIRST_MERGE_NIGHTMARE_CAR_KEY, 0) == 0
			&& slot1.car.Data.TeamID == Config.CONST_NIGHTMARE_TEAM_ID && slot2.car.Data.TeamID == Config.CONST_NIGHTMARE_TEAM_ID) {
			PlayerPrefs.SetInt(Config.SAVE_FIRST_MERGE_NIGHTMARE_CAR_KEY, 1);
			FaqDetailPopupData popData = new FaqDetailPopupData(FaqTable.GetData(19));
			PopupUI.ShowPopup(PopupType.FaqDetailPopup, popData, null, null, true);
			return null;
		}

		bool upgrade;
		Car car = DH_Singleton<CarManager>.Instance.MergeCar(slot1.car, slot2.car, isAuto, out upgrade);
		if( car )
		{
			// When the result keeps slot1's car type the slot takes the new car; otherwise slot1
			// is emptied and the whole garage refreshed.
			if( slot1.car.Data.Type == car.Data.Type )
			{
				slot1.SetCar(car);
			}
			else
			{
				slot1.Clear();

				UI_Singleton<GarageUI>.Instance.Refresh();
			}

			// The merge animation plays only when the new car's type matches the slot's own type.
			if( slot1.Type == car.Data.Type )
			{
				slot1.AnimationMergeEffect();
			}

			// The tier-up alert takes priority over the auto-merge alert.
			if( upgrade )
			{
				slot1.ShowAlert(LangPack.Get("SelfAlertTierUpBuff"));
			}
			else if( isAuto )
			{
				slot1.ShowAlert(LangPack.Get("SelfAlertAutoMerge"));
			}

			// slot2 is emptied, and the record, quest and achievement counters advance only after
			// a successful merge.
			slot2.Clear();

			SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "merge_1", false);

			DH_Singleton<RecordManager>.Instance.Add(RecordType.FusionCar, 1);
			DH_Singleton<QuestManager>.Instance.AddQuestValue(QuestType.CarFusion, 1, car.Data.id);
			DH_Singleton<AchievementManager>.Instance.AddAchievementValue(AchievementType.CarFusion, 1, 0);

			UIRoot.Broadcast("RefreshDropCarBox");

			return car;
		}

		return null;
	}

	public void RefreshSavedReward()
	{
		if( m_savedRewardObject )
		{
			m_savedRewardObject.SetActive(0 < DH_Singleton<StorageManager>.Instance.GetStorageCount());
		}
	}
}
