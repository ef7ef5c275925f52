/*
 * Runs the pre-race setup popup for a time attack league. It fills in the track info, the reward
 * cells and one deck slot per track goal count, then lets the player move cars from inventory
 * layers into the deck slots. The chosen cars live in m_selectDeckCars, keyed by slot index. Each
 * change goes through SetDeck, which recomputes the team buff and passes the change to the
 * caller's callback. Starting needs three filled slots and either a ticket or a watched rewarded
 * video. After that, each car gets its team buff, analytics are logged and the base OK path runs.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class TimeAttackStartPopupData : PopupData
{
	public TimeAttackLeagueData timeAttackLeagueData;
	/// <summary>
	/// Called with the slot index and the car; the car is null when a slot is emptied.
	/// </summary>
	public Action<int, Car> onChangeDeckCar;

	public TimeAttackStartPopupData(TimeAttackLeagueData timeAttackLeagueData, Action<int, Car> onChangeDeckCar)
	{
		this.timeAttackLeagueData = timeAttackLeagueData;
		this.onChangeDeckCar = onChangeDeckCar;
	}
}

public class TimeAttackStartPopup : PopupUI
{
	public UILabel m_titleLabel;
	public dhUIButton m_startButton;
	public StageProgressUI m_stageProgressUI;

	[Header("Select Minicar")]
	public TimeAttackStartLayer[] m_layers;
	public dhToggleButtonsB m_menu;
	public SelectDeckCarCell[] m_desckCells;

	[Header("Track")]
	public dhHorizontalLabelAlign m_nameAlign;
	public UILabel m_trackNameEngLabel;
	public UILabel m_trackNameKorLabel;

	public UISprite m_trackResistanceIconSprite;
	public UILabel m_trackResistanceNameLabel;
	public UILabel m_trackResistanceContentLabel;

	public UILabel m_trackPreviewNameEngLabel;
	public UILabel m_trackPreviewNameKorLabel;
	public GameObject m_trackPreviewObject;
	public UITexture m_trackPreviewTexture;

	[Header("Reward")]
	public TimeAttackRewardCell[] m_rewardCell;

	[Header("Team Buff")]
	public GameObject m_emptyObject;
	public UISprite m_teamBuffIconSprite;
	public UILabel m_teamBuffValueLabel;

	/// <summary>
	/// A cleared slot keeps its key with a null value, so anything that counts cars must skip
	/// nulls, as onClickStart does.
	/// </summary>
	private Dictionary<int, Car> m_selectDeckCars = new Dictionary<int, Car>();
	private Action<int, Car> m_onChangeDeckCar;
	private SelectDeckCarCell m_selectDeckCell;
	private TeamBuff m_teamBuff;
	private TimeAttackStartPopupData m_popupData;

	public override void SetPopupInfo(PopupType popupType, PopupData popupData, Action okAction = null, Action cancelAction = null, object param = null)
	{
		DH_Singleton<TimeAttackLeagueManager>.Instance.CalculateValidCars();

		var data = popupData as TimeAttackStartPopupData;
		m_popupData = data;
		if (data)
		{
			m_onChangeDeckCar = data.onChangeDeckCar;

			if (data.timeAttackLeagueData)
			{
				if (m_titleLabel)
					m_titleLabel.text = data.timeAttackLeagueData.name_eng;

				setTrack(data.timeAttackLeagueData);

				// Builds one deck cell per TrackGoalCounts entry, so m_desckCells must be at least
				// that long. The first cell is made the active slot so that the first inventory
				// pick lands in it.
				for (int i = 0; i < data.timeAttackLeagueData.TrackGoalCounts.Length; ++i)
				{
					m_desckCells[i].Init(SelectDeckCell, DeleteDeckCell);
					m_desckCells[i].Show(data.timeAttackLeagueData.TrackGoalCounts[i]);

					if (i == 0)
						SelectDeckCell(m_desckCells[0]);
				}

				// Reward cell i pairs GoalTimes[i] with RewardPoolIDs[i], so both arrays and
				// m_rewardCell must cover the same indexes.
				for (int i = 0; i < data.timeAttackLeagueData.GoalTimes.Length; ++i)
				{
					m_rewardCell[i].Show(data.timeAttackLeagueData.GoalTimes[i], data.timeAttackLeagueData.RewardPoolIDs[i]);
				}

				if (m_startButton)
				{
					m_startButton.Enabled = Wealth.Instance.ValidTimeAttackTicket;
				}

				if (m_stageProgressUI)
				{
					m_stageProgressUI.Show(data.timeAttackLeagueData.id);
				}
			}
		}

		// The deck map is wiped on every open so that cars from an earlier opening do not count
		// toward the start check or the team buff.
		m_selectDeckCars.Clear();

		if (m_menu)
		{
			m_menu.SetSelectIndex(0);
			// Assigning OnChange replaces any handler from a previous open instead of stacking
			// handlers.
			m_menu.OnChange = (index) =>
			{
				SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
				selectLayer(index);
			};
		}

		for (int i = 0; i < m_layers.Length; ++i)
		{
			m_layers[i].Init(SelectInventoryCell);
		}

		selectLayer(0);

		UI_Singleton<BuffThumbnailUI>.Instance.Clear();

		base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
	}

	void selectLayer(int index)
	{
		for (int i = 0; i < m_layers.Length; ++i)
		{
			if (i == index)
				m_layers[i].Show();
			else
				m_layers[i].Hide();
		}
	}

	/// <summary>
	/// Inserts or overwrites the slot, recomputes the team buff from the whole map, and only then
	/// notifies the caller.
	/// </summary>
	public void SetDeck(int index, Car car)
	{
		if (m_selectDeckCars.ContainsKey(index))
			m_selectDeckCars[index] = car;
		else
			m_selectDeckCars.Add(index, car);

		checkTeamBuff();

		if (m_onChangeDeckCar != null)
		{
			m_onChangeDeckCar(index, car);
		}
	}

	/// <summary>
	/// Does nothing if the cell is already active. Otherwise it unselects the previous cell before
	/// switching, and passing null just clears the active slot.
	/// </summary>
	public void SelectDeckCell(SelectDeckCarCell selectDeckCell)
	{
		if (m_selectDeckCell != selectDeckCell)
		{
			if (m_selectDeckCell)
			{
				m_selectDeckCell.Unselect();
			}

			m_selectDeckCell = selectDeckCell;

			if(selectDeckCell)
				selectDeckCell.Select();
		}
	}

	/// <summary>
	/// The order matters: the slot first releases its inventory cell while it still holds the
	/// reference, then the map entry is nulled, then the cell is cleared.
	/// </summary>
	public void DeleteDeckCell(SelectDeckCarCell selectDeckCell)
	{
		if (selectDeckCell)
		{
			selectDeckCell.UnselectInventoryCell();

			SetDeck(selectDeckCell.Index, null);
			selectDeckCell.Clear();
		}
	}

	/// <summary>
	/// Acts as a toggle keyed on car Data.id. A car already in the deck is removed from its slot,
	/// and that slot becomes active. A new car goes into the active slot, and the active slot then
	/// moves to the first slot with no inventory cell. For example, with slot 0 active, picking car
	/// A fills slot 0 and activates slot 1, and picking A again empties slot 0 and reactivates it.
	/// When every slot is full, the active slot stays on the one just filled, so the next pick
	/// replaces it. If no slot is active, picking a new car does nothing.
	/// </summary>
	public void SelectInventoryCell(SelectMinicarInventoryCell selectCell)
	{
		Car selectedCar = null;

		if (selectCell && selectCell.Car)
		{
			foreach(var pair in m_selectDeckCars)
			{
				if (pair.Value && pair.Value.Data.id == selectCell.Car.Data.id)
				{
					if (selectedCar == null)
					{
						selectedCar = pair.Value;
						break;
					}
				}
			}
		}

		if (selectedCar)
		{
			if (selectCell)
				selectCell.Unselect();

			for (int i = 0; i < m_desckCells.Length; ++i)
			{
				if (m_desckCells[i].Car && m_desckCells[i].Car.Data.id == selectedCar.Data.id)
				{
					DeleteDeckCell(m_desckCells[i]);
					SelectDeckCell(m_desckCells[i]);

					break;
				}
			}
		}
		else if (m_selectDeckCell)
		{
			// The slot's previous inventory cell is released before the new one is attached, so
			// the replaced car's cell no longer shows as selected.
			m_selectDeckCell.UnselectInventoryCell();
			m_selectDeckCell.SetTimeAttackStartInventoryCell(selectCell);

			if (selectCell)
			{
				SetDeck(m_selectDeckCell.Index, selectCell.Car);
				selectCell.Select();
			}

			for (int i = 0; i < m_desckCells.Length; ++i)
			{
				if (!m_desckCells[i].SelectInventoryCell)
				{
					SelectDeckCell(m_desckCells[i]);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Korean name labels are hidden when the language is English. The resistance text receives the
	/// value times 100, so 0.25 gives 25. That text is shown only when the resistance is above 0.
	/// </summary>
	void setTrack(TimeAttackLeagueData data)
	{
		var baseTrackData = BaseTrackTable.GetData(data.TimeAttackTrackID);
		if (baseTrackData)
		{
			if (m_trackNameEngLabel)
				m_trackNameEngLabel.text = string.Format("{0}", baseTrackData.name_eng);

			if (m_trackNameKorLabel)
			{
				m_trackNameKorLabel.cachedGameObject.SetActive(LangPack.langCode != LangPack.LangCode.en);
				m_trackNameKorLabel.text = string.Format("{0}", baseTrackData.name);
			}

			if (m_nameAlign)
				m_nameAlign.Set();

			if (m_trackPreviewNameEngLabel)
				m_trackPreviewNameEngLabel.text = string.Format("{0}", baseTrackData.name_eng);

			if (m_trackPreviewNameKorLabel)
			{
				m_trackPreviewNameKorLabel.cachedGameObject.SetActive(LangPack.langCode != LangPack.LangCode.en);
				m_trackPreviewNameKorLabel.text = string.Format("{0}", baseTrackData.name);
			}

			Util.SetUITexture(m_trackPreviewTexture, "Track", baseTrackData.ImageFileName);

			Util.SetUISpriteFileName(m_trackResistanceIconSprite, baseTrackData.TrackResistanceIconName);

			if (m_trackResistanceNameLabel)
				m_trackResistanceNameLabel.text = LangPack.Get(string.Format("TrackElemental_{0}", baseTrackData.Elemental));

			if (m_trackResistanceContentLabel)
			{
				m_trackResistanceContentLabel.text = string.Format(LangPack.Get("TrackResistanceDesc"), data.ElementalResistance*100f);
				m_trackResistanceContentLabel.cachedGameObject.SetActive( 0 < data.ElementalResistance );
			}
		}
	}

	/// <summary>
	/// Power is the number of a team's character IDs found among the deck cars; two cars of the
	/// same character count once. Teams are checked in TeamTable order, and the first one reaching
	/// TEAMBUFF_ACTIVE_CAR_COUNT wins. If that threshold were 3 and a team listed characters 1 to
	/// 4, a deck holding characters 1, 2 and 3 would give power 3. The buff takes the enchant level
	/// of the player's matching team buff, or 0 if there is none.
	/// </summary>
	void checkTeamBuff()
	{
		TeamBuff tempTeamBuff = null;

		Dictionary<int, int> teamCountDic = new Dictionary<int, int>();
		Dictionary<int, int> menberCountDic = new Dictionary<int, int>();
		foreach (var pair in m_selectDeckCars)
		{
			if (pair.Value)
			{
				int memberId = pair.Value.Data.CharacterID;
				if (menberCountDic.ContainsKey(memberId))
					menberCountDic[memberId] += 1;
				else
					menberCountDic.Add(memberId, 1);

				int teamId = pair.Value.Data.TeamID;
				if (teamCountDic.ContainsKey(teamId))
					teamCountDic[teamId] += 1;
				else
					teamCountDic.Add(teamId, 1);
			}
		}

		Dictionary<int, bool> validTeamBuffTID = new Dictionary<int, bool>();
		for (int i = 0; i < TeamTable.Datas.Count; ++i)
		{
			TeamData teamData = TeamTable.Datas[i];

			int power = 0;
			for (int j = 0; j < teamData.TeamCharacterIDs.Length; ++j)
			{
				if (menberCountDic.ContainsKey(teamData.TeamCharacterIDs[j]))
					++power;
			}

			if (Config.TEAMBUFF_ACTIVE_CAR_COUNT <= power)
			{
				validTeamBuffTID.Add(teamData.id, true);

				TeamBuff teamBuff = DH_Singleton<TeamBuffManager>.Instance.GetTeamBuff(teamData.id);
				tempTeamBuff = new TeamBuff(TeamTable.GetData(teamData.id), teamBuff ? teamBuff.EnchantLevel : 0);
				tempTeamBuff.SetSkillData(power);
				break;
			}
		}

		m_teamBuff = tempTeamBuff;

		updateTeamBuffUI();
	}

	void updateTeamBuffUI()
	{
		if (m_emptyObject)
			m_emptyObject.SetActive(m_teamBuff == null);

		if (m_teamBuffIconSprite)
			m_teamBuffIconSprite.cachedGameObject.SetActive(m_teamBuff != null);

		if (m_teamBuffValueLabel)
			m_teamBuffValueLabel.cachedGameObject.SetActive(m_teamBuff != null);

		if (m_teamBuff != null)
		{
			Util.SetUISpriteFileName(m_teamBuffIconSprite, m_teamBuff.TeamData.BuffIconFileName);

			if (m_teamBuffValueLabel)
				m_teamBuffValueLabel.text = string.Format("{0:0.#}%", m_teamBuff.Skill.Rate * 100);
		}
	}

	/// <summary>
	/// Only cars whose TeamID matches the active buff's team receive it; every other car is set to
	/// null, which replaces any extra buff it held before.
	/// </summary>
	void startGame()
	{
		foreach (var pair in m_selectDeckCars)
		{
			if (pair.Value)
				pair.Value.SetExtraTeamBuff((m_teamBuff != null && m_teamBuff.TeamData.id == pair.Value.Data.TeamID) ? m_teamBuff : null);
		}
		
		if (m_popupData && m_popupData.timeAttackLeagueData)
		{
			if (Config.IsFirebaseEnabled)
			{
				Firebase.Analytics.FirebaseAnalytics.LogEvent(string.Format("timeattack_stage{0}_try", m_popupData.timeAttackLeagueData.id), "percent", 1.0);

				if (m_popupData.timeAttackLeagueData.id == 1)
				{
					// If the saved string is missing or cannot be parsed, TryParse leaves
					// DateTime.MinValue, so the daily event is logged. The league 1 play-user
					// event is sent once per local calendar day.
					DateTime lastEnterDate = DateTime.MinValue;
					DateTime.TryParse(PlayerPrefs.GetString(Config.SAVE_TIME_ATTACK_DAILY_FIREBASE_ENTER_KEY), out lastEnterDate);

					if (DateTime.Now.Date != lastEnterDate.Date)
					{
						Firebase.Analytics.FirebaseAnalytics.LogEvent("timeattack_playuser", "percent", 1.0);

						PlayerPrefs.SetString(Config.SAVE_TIME_ATTACK_DAILY_FIREBASE_ENTER_KEY, DateTime.Now.ToString());
					}
				}
			}

			if (m_popupData.timeAttackLeagueData.id == 1 && DH_Singleton<AnalyticsManager>.Instance.isValid("timeattack_playuser"))
			{
				DH_Singleton<AnalyticsManager>.Instance.Set(AnalyticsDateType.Daily, "timeattack_playuser", null);
			}

			if (DH_Singleton<AnalyticsManager>.Instance.isValid(string.Format("timeattack_stage{0}_try", m_popupData.timeAttackLeagueData.id)))
			{
				DH_Singleton<AnalyticsManager>.Instance.Set(AnalyticsDateType.Daily, string.Format("timeattack_stage{0}_try", m_popupData.timeAttackLeagueData.id), null);
			}
		}

		UI_Singleton<BuffThumbnailUI>.Instance.ShowTeamBuff(m_teamBuff);
		OnClickOK();
	}

	/// <summary>
	/// Counts non-null slots, and three are required however many slots the league shows. With a
	/// ticket, one ticket is spent and a failed spend shows an alert. Without a ticket, a rewarded
	/// video plays, and the game starts only if it reports success.
	/// </summary>
	public void onClickStart()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());

		int deckCount = 0;
		foreach (var pair in m_selectDeckCars)
		{
			if (pair.Value != null)
				++deckCount;
		}

		if (deckCount >= 3)
		{
			if (Wealth.Instance.ValidTimeAttackTicket)
			{
				if (Wealth.Instance.UseTimeAttackTicket(1))
					startGame();
				else
					UI_Singleton<AlertManager>.Instance.Show(AlertType.Warning, LangPack.Get("AlertWarningLackTimeAttackTicket"));
			}
			else
			{ 
				UI_Singleton<AdvertisementManager>.Instance.ShowRewardBasedVideo(10, (success) => { if (success) startGame(); });
			}
		}
		else
		{
			UI_Singleton<AlertManager>.Instance.Show(AlertType.Warning, LangPack.Get("AlertWarningLackDeckCar"));
		}
	}

	public void onClickBack()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());

		SceneTransitionManager.TransitionGameScene();
	}

	/// <summary>
	/// Toggles the track preview; onClickCloseTrackPreview below only hides it.
	/// </summary>
	public void onClickTrackInfo()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());

		if (m_trackPreviewObject)
			m_trackPreviewObject.SetActive(!m_trackPreviewObject.activeSelf);
	}

	public void onClickCloseTrackPreview()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());

		if (m_trackPreviewObject)
			m_trackPreviewObject.SetActive(false);
	}

	/// <summary>
	/// This and onClick2 to onClick6 set the game layer's league directly to table row 1 to 6. They
	/// play no sound and leave this popup as it is.
	/// </summary>
	public void onClick1()
	{
		UI_Singleton<TimeAttackGameLayer>.Instance.SetTimeAttackLeagueData(TimeAttackLeagueTable.GetData(1));
	}

	public void onClick2()
	{
		UI_Singleton<TimeAttackGameLayer>.Instance.SetTimeAttackLeagueData(TimeAttackLeagueTable.GetData(2));
	}

	public void onClick3()
	{
		UI_Singleton<TimeAttackGameLayer>.Instance.SetTimeAttackLeagueData(TimeAttackLeagueTable.GetData(3));
	}

	public void onClick4()
	{
		UI_Singleton<TimeAttackGameLayer>.Instance.SetTimeAttackLeagueData(TimeAttackLeagueTable.GetData(4));
	}

	public void onClick5()
	{
		UI_Singleton<TimeAttackGameLayer>.Instance.SetTimeAttackLeagueData(TimeAttackLeagueTable.GetData(5));
	}

	public void onClick6()
	{
		UI_Singleton<TimeAttackGameLayer>.Instance.SetTimeAttackLeagueData(TimeAttackLeagueTable.GetData(6));
	}
}
