/*
 * Runs a PvP race between the player's deck and an opponent's deck on a random track, then reports
 * the result and loops back to the start popup. The start popup's OnStart picks the track and
 * stages each side's first car. After the match animation and traffic lights, startGame launches
 * both cars. Each car runs its share of goals from Config.PVP_GOALS, and the next deck car takes
 * over. When either side's total reaches Config.CONST_MAX_PVP_TOTAL_GOAL, endGame stops every car
 * and posts the result. The result popup's close runs Reset and reopens the start popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PvpGameLayer : MonoBehaviour
{
	/// <summary>
	/// Lane indexes passed to GetFinishLineRouteNumber, so each side uses its own finish-line route
	/// on the selected track.
	/// </summary>
	const int MY_TRACK_INDEX = 0;
	const int ENEMY_TRACK_INDEX = 1;

	[Header("Other")]
	public TrafficLightsUI m_trafficLightsUI;
	public TweenAnimations m_startAnimations;
	public GameObject m_trackLightObject;
	public GameObject m_waitTrackObject;
	public FlagUI m_flagUI;
	public PvpLapEffectManager m_pvpLapEffectManager;

	[Header("Track Objects")]
	public TrackObject[] m_trackObjects;
	/// <summary>
	/// Track chosen by EnterTrack; null until the first match and again after Reset. Every car's
	/// PlayBezierFollow and Play run on it.
	/// </summary>
	TrackObject m_selectTrackObject = null;

	[Header("Car Sprites")]
	public Sprite[] m_carObjectSprites;

	[Header("Car")]
	public GameObject m_carPrefabObject;
	public Transform m_carParent;

	/// <summary>
	/// Decks handed in by the start popup, keyed by deck position; null until the first OnStart, so
	/// Reset relies on a match having started.
	/// </summary>
	Dictionary<int, Car> m_myDecks = null;
	/// <summary>
	/// Car objects keyed by deck position. Reset only stops and hides them, so later matches reuse
	/// the object for a position instead of creating another.
	/// </summary>
	Dictionary<int, CarObject> m_myDeckCarObjects = new Dictionary<int, CarObject>();
	Dictionary<int, Car> m_enemyDecks = null;
	Dictionary<int, CarObject> m_enemyDeckCarObjects = new Dictionary<int, CarObject>();

	/// <summary>
	/// Deck position of the side's running car, -1 before startGame; the play methods pre-increment
	/// it, so the first car is 0. The goal count is the side's total crossings across all its cars.
	/// </summary>
	int m_myPivot = -1;
	int m_myGoalCount = 0;
	int m_enemyPivot = -1;
	int m_enemyGoalCount = 0;

	float m_elapsedTime = 0f;

	/// <summary>
	/// Next lap number allowed to trigger the lap effect; starts three below the total goal count
	/// and is shared by both sides.
	/// </summary>
	int m_lapEffectNum = Config.CONST_MAX_PVP_TOTAL_GOAL - 3;

	bool m_isPlay = false;

	PvpRankingRewardPopup m_pvpRankingRewardPopup = null;
	PvpStartPopup m_pvpStartPopup = null;

	#region Property

	public TrackObject SelectTrackObject
	{
		get
		{
			return m_selectTrackObject;
		}
	}

	public bool isPlay
	{
		get
		{
			return m_isPlay;
		}
	}

	#endregion

	#region Track Function

	public void InitTracks()
	{
		for(int i = 0; i < m_trackObjects.Length; i++)
		{
			m_trackObjects[i].Init();
		}
	}

	/// <summary>
	/// Linear search by ID; returns null when no track matches.
	/// </summary>
	public TrackObject GetTrackObject(int id)
	{
		for(int i = 0; i < m_trackObjects.Length; i++)
		{
			if(m_trackObjects[i].ID == id)
			{
				return m_trackObjects[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Hides the waiting object and swaps the shown track. Returns false only when the requested
	/// track is already selected; an unknown id still returns true but leaves no track selected.
	/// </summary>
	public bool EnterTrack(int id)
	{
		if(m_waitTrackObject)
		{
			m_waitTrackObject.SetActive(false);
		}

		if(m_selectTrackObject)
		{
			if(m_selectTrackObject.ID == id) return false;

			m_selectTrackObject.Hide();
		}

		m_selectTrackObject = GetTrackObject(id);

		if(m_selectTrackObject)
		{
			m_selectTrackObject.Show();
		}

		return true;
	}

	#endregion

	#region Minicar

	/// <summary>
	/// Finds a sprite by exact name match; null when none matches.
	/// </summary>
	public Sprite GetCarSprite(string s)
	{
		for(int i = 0; i < m_carObjectSprites.Length; i++)
		{
			if(s.Equals(m_carObjectSprites[i].name))
			{
				return m_carObjectSprites[i];
			}
		}

		return null;
	}

	#endregion

	#region Lap Effect

	/// <summary>
	/// Plays the lap effect at most once per lap number across both sides, for laps from three
	/// below the total up to one below it. Example with a total of 10: laps 7, 8 and 9 each play
	/// once, whichever side reaches them first, and lap 10 returns early.
	/// </summary>
	void checkLapEffect(int lap)
	{
		if(Config.CONST_MAX_PVP_TOTAL_GOAL == lap) return;

		if(Config.CONST_MAX_PVP_TOTAL_GOAL - 3 <= lap && m_lapEffectNum == lap)
		{
			m_lapEffectNum++;

			if(m_pvpLapEffectManager)
			{
				m_pvpLapEffectManager.Play(lap);
			}
		}
	}

	#endregion

	#region Car Object

	/// <summary>
	/// Instantiates a car under m_carParent and wires its goal callback. The closure captures my
	/// and the new carObject, so each object always updates the same side. Returns null if the
	/// prefab or parent is not set.
	/// </summary>
	CarObject createCarObject(bool my = true)
	{
		if(m_carPrefabObject && m_carParent)
		{
			CarObject carObject = Util.CreateObject<CarObject>(m_carParent, m_carPrefabObject);

			carObject.OnGoalinCallback = delegate(int goalCount)
			{
				// Each crossing first updates rank and start-line skills, then counts toward the
				// side's total.
				checkRank();

				checkStartLineSkill(carObject);

				if(my)
				{
					m_myGoalCount++;
					UI_Singleton<PvpGameUI>.Instance.SetMyLap(m_myGoalCount);

					checkLapEffect(m_myGoalCount);

					// Reaching the total ends the race. Otherwise, a handover happens when the
					// car's reported goal count equals its share and a later share exists. The car
					// is then removed, and the next deck car, already staged by showStartLineCar,
					// takes over.
					if(Config.CONST_MAX_PVP_TOTAL_GOAL <= m_myGoalCount)
					{
						endGame(true);
					}
					else if(Config.PVP_GOALS.Length - 1 > m_myPivot
						&& Config.PVP_GOALS[m_myPivot] == goalCount)
					{
						carObject.StopBezierFollow();
						carObject.Hide();

						playMyCar();

						MRUtil.ShowTrackEffect(TrackEffectType.DustBoom, carObject.cacheTransform.position);
					}
				}
				else
				{
					m_enemyGoalCount++;
					UI_Singleton<PvpGameUI>.Instance.SetEnemyLap(m_enemyGoalCount);
			
					checkLapEffect(m_enemyGoalCount);

					// Same end and handover rule as the player's branch, using the enemy pivot and
					// count.
					if(Config.CONST_MAX_PVP_TOTAL_GOAL <= m_enemyGoalCount)
					{
						endGame(false);
					}
					else if(Config.PVP_GOALS.Length - 1 > m_enemyPivot
						&& Config.PVP_GOALS[m_enemyPivot] == goalCount)
					{
						carObject.StopBezierFollow();
						carObject.Hide();

						playEnemyCar();

						MRUtil.ShowTrackEffect(TrackEffectType.DustBoom, carObject.cacheTransform.position);
					}
				}
			};

			return carObject;
		}

		return null;
	}

	/// <summary>
	/// Tells the UI whether the player leads. Cars at the same deck position compare BezierFollow
	/// mileage; otherwise the side further through its deck leads. Example: my pivot 2 against
	/// enemy pivot 1 reports the player ahead regardless of mileage. Does nothing until both
	/// current cars exist.
	/// </summary>
	void checkRank()
	{
		if(m_myDeckCarObjects.ContainsKey(m_myPivot) && m_enemyDeckCarObjects.ContainsKey(m_enemyPivot))
		{
			UI_Singleton<PvpGameUI>.Instance.SetWinner(m_myPivot == m_enemyPivot
				? m_myDeckCarObjects[m_myPivot].BezierFollow.Mileage > m_enemyDeckCarObjects[m_enemyPivot].BezierFollow.Mileage 
				: m_myPivot > m_enemyPivot);
		}
	}

	#endregion

	#region Game Delegate

	/// <summary>
	/// Marks the scene as Pvp, which checkStartLineSkill reads, prepares tracks and opens the start
	/// popup. If a reward message is pending, the ranking reward popup opens too.
	/// </summary>
	void Start()
	{
		MRUser.Scene = Scene.Pvp;

		SoundManager.instance.PlayBgm(SoundManager.SoundType.bgm, SoundManager.bgmSoundName.bgm_vs.ToString(), 1f);

		InitTracks();

		showPvpStartPopup();
		showPvpRankingRewardPopup();
	}

	/// <summary>
	/// Returns the layer to its pre-match state after a result popup closes or the result request
	/// fails. Car objects stay in their dictionaries for reuse; only their motion, visibility and
	/// skills are ended.
	/// </summary>
	void Reset()
	{
		if(m_waitTrackObject)
		{
			m_waitTrackObject.SetActive(true);
		}

		if(m_selectTrackObject)
		{
			m_selectTrackObject.Hide();
			m_selectTrackObject = null;
		}

		m_myDecks.Clear();
		m_enemyDecks.Clear();

		foreach(var carObject in m_myDeckCarObjects)
		{
			carObject.Value.StopBezierFollow();
			carObject.Value.Hide();
			carObject.Value.Car.EndSkill();
		}

		foreach(var carObject in m_enemyDeckCarObjects)
		{
			carObject.Value.StopBezierFollow();
			carObject.Value.Hide();
			carObject.Value.Car.EndSkill();
		}

		// Pivots go back to -1 so the next showStartLineCar stages deck position 0.
		m_myPivot = -1;
		m_enemyPivot = -1;
		m_myGoalCount = 0;
		m_enemyGoalCount = 0;
		m_elapsedTime = 0f;

		m_lapEffectNum = Config.CONST_MAX_PVP_TOTAL_GOAL - 3;
	}

	void Update()
	{
		if(m_isPlay)
		{
			// Play time only advances between startGame and endGame; the win popup reads it.
			m_elapsedTime += Time.deltaTime;

			UI_Singleton<PvpGameUI>.Instance.SetPlayTime(m_elapsedTime);
		}
	}

	/// <summary>
	/// Called when the traffic lights finish; pre-increments each pivot to 0 and launches both
	/// first cars.
	/// </summary>
	void startGame()
	{
		m_isPlay = true;

		playMyCar();
		playEnemyCar();
	}

	/// <summary>
	/// Stops every car on both sides, so the trailing car halts where it is, then waits 0.4 seconds
	/// before sending the result.
	/// </summary>
	void endGame(bool win)
	{
		m_isPlay = false;

		if(m_flagUI)
		{
			m_flagUI.Play();
		}

		if(m_trackLightObject)
		{
			m_trackLightObject.SetActive(true);
		}

		foreach(var carObject in m_myDeckCarObjects)
		{
			carObject.Value.StopBezierFollow();
		}

		foreach(var carObject in m_enemyDeckCarObjects)
		{
			carObject.Value.StopBezierFollow();
		}

		StartCoroutine(ShowSuccessPopup(0.4f, win));
	}

	/// <summary>
	/// Posts the outcome as 1 or 0 to Config.URL_PVP_RESULT and stores the returned score in
	/// PvpManager.PVP_SCORE. A popup close or a failed request runs Reset and reopens the start
	/// popup. Touch input, turned off near the final line, is turned back on when the response
	/// arrives.
	/// </summary>
	IEnumerator ShowSuccessPopup(float delay, bool win)
	{
		yield return new WaitForSeconds(delay);

		MRWWW.instance.Send(Config.URL_PVP_RESULT, new Dictionary<string, object>()
		{
			{"result", win ? 1 : 0}
		}, delegate(bool success, JSONObject json)
		{
			if(success && json != null && null != json.Get("success") && json.GetBoolean("success") && null != json.Get("result"))
			{
				JSONObject result = json.GetJSONObject("result");

				if(result != null)
				{
					int winningStreak = 0;

					if(null != result.Get("score"))
					{
						PvpManager.PVP_SCORE = result.GetInt("score");
					}

					if(null != result.Get("winningStreak"))
					{
						winningStreak = result.GetInt("winningStreak");
					}

					if(win)
					{
						// The before score is the new score minus the win trophy amount.
						var pvpResultWinPopupData = new PvpResultWinPopupData(m_elapsedTime, PvpManager.PVP_SCORE - Config.PVP_REWARD_WIN_TROPHY, PvpManager.PVP_SCORE, winningStreak);
						PopupUI.ShowPopup(PopupType.PvpResultWinPopup, pvpResultWinPopupData, delegate()
						{
							Reset();
							showPvpStartPopup();
						});

						// Streak bonus: one base award plus (streak - 1) times the streak badge,
						// with the streak capped first. Example: streak 7 with a cap of 5 adds 4
						// times the streak badge.
						winningStreak = Mathf.Min(ConfigTable.PvpMaxWinningStreakRewardCount, winningStreak);

						Wealth.Instance.AddTeamBadge(Config.CONST_NIGHTMARE_TEAM_ID, ConfigTable.PvpRewardNightmareTeamBadgeWin);

						if(1 < winningStreak)
						{
							Wealth.Instance.AddTeamBadge(Config.CONST_NIGHTMARE_TEAM_ID, (winningStreak - 1) * ConfigTable.PvpWinningStreakRewardBadge);
						}
					}
					else
					{
						// The before score is the new score plus Config.PVP_REWARD_LOSE_TROPHY.
						var pvpResultFailPopupData = new PvpResultFailPopupData(PvpManager.PVP_SCORE + Config.PVP_REWARD_LOSE_TROPHY, PvpManager.PVP_SCORE);
						PopupUI.ShowPopup(PopupType.PvpResultFailPopup, pvpResultFailPopupData, delegate()
						{
							Reset();
							showPvpStartPopup();
						});

						Wealth.Instance.AddTeamBadge(Config.CONST_NIGHTMARE_TEAM_ID, ConfigTable.PvpRewardNightmareTeamBadgeLose);
					}
				}
			}
			else
			{
				UI_Singleton<AlertManager>.Instance.Show(AlertType.Warning, LangPack.Get("ServerConnectFail"));
				Reset();
				showPvpStartPopup();
			}

			UICamera.ValidTouch = true;
		});
	}

	#endregion

	#region Game Play

	/// <summary>
	/// Advances to the next deck car and starts it for its goal share. The route callback watches
	/// the route just before this lane's finish line. On the car's last lap it stages the next deck
	/// car; on the side's final overall lap it blocks touch and shows the flag.
	/// </summary>
	void playMyCar()
	{
		m_myPivot++;

		CarObject carObject = m_myDeckCarObjects[m_myPivot];
		carObject.PlayBezierFollow(SelectTrackObject, Config.PVP_GOALS[m_myPivot], delegate(int route)
		{
			checkRank();

			if(Config.CONST_MAX_PVP_TOTAL_GOAL - 1 > m_myGoalCount)
			{
				// Subtracting earlier cars' shares leaves this car's crossings. Example: shares
				// 3,3,4, pivot 1 and a total of 5 give 2, which equals 3 - 1, so this car is on
				// its last lap.
				int goalCount = m_myGoalCount;

				for(int i = 0; i < m_myPivot; i++)
				{
					goalCount -= Config.PVP_GOALS[i];
				}

				if(Config.PVP_GOALS[m_myPivot] - 1 == goalCount)
				{
					// Route before the finish line, wrapping around: a finish line on route 0 of a
					// 12-route track gives 11.
					int lineRoute = SelectTrackObject.GetFinishLineRouteNumber(MY_TRACK_INDEX) - 1;

					if(0 > lineRoute)
					{
						lineRoute += SelectTrackObject.GetRouteCount();
					}

					if(lineRoute == route)
					{
						showStartLineCar(true);
					}
				}
			}
			else
			{
				int lineRoute = SelectTrackObject.GetFinishLineRouteNumber(MY_TRACK_INDEX) - 1;

				if(0 > lineRoute)
				{
					lineRoute += SelectTrackObject.GetRouteCount();
				}

				if(lineRoute == route)
				{
					// Touch stays off until the result response arrives.
					UICamera.ValidTouch = false;

					if(m_flagUI)
					{
						m_flagUI.Show();
					}
				}
			}
		}, SelectTrackObject.GetFinishLineRouteNumber(MY_TRACK_INDEX));

		MRUtil.ShowTrackEffect(TrackEffectType.TimeAttackMyCar, carObject);

		UI_Singleton<PvpGameUI>.Instance.SetMySelectCar(m_myPivot);
	}

	/// <summary>
	/// Mirror of playMyCar for the enemy lane, without the rank check and the start effect.
	/// </summary>
	void playEnemyCar()
	{
		m_enemyPivot++;

		CarObject carObject = m_enemyDeckCarObjects[m_enemyPivot];
		carObject.PlayBezierFollow(SelectTrackObject, Config.PVP_GOALS[m_enemyPivot], delegate(int route)
		{
			if(Config.CONST_MAX_PVP_TOTAL_GOAL - 1 > m_enemyGoalCount)
			{
				int goalCount = m_enemyGoalCount;

				for(int i = 0; i < m_enemyPivot; i++)
				{
					goalCount -= Config.PVP_GOALS[i];
				}

				if(Config.PVP_GOALS[m_enemyPivot] - 1 == goalCount)
				{
					int lineRoute = SelectTrackObject.GetFinishLineRouteNumber(ENEMY_TRACK_INDEX) - 1;

					if(0 > lineRoute)
					{
						lineRoute += SelectTrackObject.GetRouteCount();
					}

					if(lineRoute == route)
					{
						showStartLineCar(false);
					}
				}
			}
			else
			{
				int lineRoute = SelectTrackObject.GetFinishLineRouteNumber(ENEMY_TRACK_INDEX) - 1;

				if(0 > lineRoute)
				{
					lineRoute += SelectTrackObject.GetRouteCount();
				}

				if(lineRoute == route)
				{
					UICamera.ValidTouch = false;

					if(m_flagUI)
					{
						m_flagUI.Show();
					}
				}
			}
		}, SelectTrackObject.GetFinishLineRouteNumber(ENEMY_TRACK_INDEX));


		UI_Singleton<PvpGameUI>.Instance.SetEnemySelectCar(m_enemyPivot);
	}

	/// <summary>
	/// Stages the side's next deck car (pivot + 1) on its lane's finish line, reusing the stored
	/// object for that position or creating and storing one. At match start both pivots are -1, so
	/// position 0 is staged.
	/// </summary>
	void showStartLineCar(bool my)
	{
		Debug.Log(string.Format("showStartLineCar my:{0} enemy:{1}", m_myPivot, m_enemyPivot));

		Car car = my ? m_myDecks[m_myPivot + 1] : m_enemyDecks[m_enemyPivot + 1];

		if(car)
		{
			CarObject carObject = null;
			bool newObject = true;

			if(my)
			{
				if(m_myDeckCarObjects.ContainsKey(m_myPivot + 1))
				{
					newObject = false;
					carObject = m_myDeckCarObjects[m_myPivot + 1];
				}
			}
			else
			{
				if(m_enemyDeckCarObjects.ContainsKey(m_enemyPivot + 1))
				{
					newObject = false;
					carObject = m_enemyDeckCarObjects[m_enemyPivot + 1];
				}
			}

			if(newObject)
			{
				carObject = createCarObject(my);
			}

			if(carObject)
			{
				carObject.Play(SelectTrackObject, car, GetCarSprite(car.Data.IngameSpriteName), false, SelectTrackObject.GetFinishLineRouteNumber(my ? MY_TRACK_INDEX : ENEMY_TRACK_INDEX));

				if(newObject)
				{
					if(my)
					{
						m_myDeckCarObjects.Add(m_myPivot + 1, carObject);
					}
					else
					{
						m_enemyDeckCarObjects.Add(m_enemyPivot + 1, carObject);
					}
				}
			}
		}
	}

	#endregion

	#region Popup

	/// <summary>
	/// Opens the ranking reward popup only when none is open and MessageManager has a reward
	/// message; closing it resets the PvP score to the default trophy count.
	/// </summary>
	void showPvpRankingRewardPopup()
	{
		if(!m_pvpRankingRewardPopup && DH_Singleton<MessageManager>.Instance.PvpRewardMessage)
		{
			m_pvpRankingRewardPopup = PopupUI.ShowPopup(PopupType.PvpRankingRewardPopup) as PvpRankingRewardPopup;
			m_pvpRankingRewardPopup.onDestoryCallback = delegate()
			{
				m_pvpRankingRewardPopup = null;

				PvpManager.PVP_SCORE = Config.PVP_DEFAULT_TROPHY;
			};
		}
	}

	/// <summary>
	/// Opens the start popup unless one is already open. The game UI is hidden, play time cleared
	/// and the waiting track shown while the player chooses.
	/// </summary>
	void showPvpStartPopup()
	{
		if(!m_pvpStartPopup)
		{
			UI_Singleton<PvpGameUI>.Instance.Hide();
			UI_Singleton<PvpGameUI>.Instance.ClearPlayerTime();

			if(m_flagUI)
			{
				m_flagUI.Hide();
			}

			if(m_waitTrackObject)
			{
				m_waitTrackObject.SetActive(true);
			}

			m_pvpStartPopup = PopupUI.ShowPopup(PopupType.PvpStartPopup) as PvpStartPopup;
			m_pvpStartPopup.onDestoryCallback = delegate()
			{
				m_pvpStartPopup = null;
			};

			// Runs when the player starts a match; the track must be selected before
			// showStartLineCar places cars on it.
			m_pvpStartPopup.OnStart = delegate(Dictionary<int, Car> decks, PvpUser Enenmy)
			{
				// Random.Range with ints excludes the upper bound, so the track ID is 7, 8 or 9.
				EnterTrack(Random.Range(7, 10));

				m_myDecks = decks;
				m_enemyDecks = Enenmy.GetDeck();

				// The team buff goes only to the player's cars whose team matches it.
				TeamBuff teamBuff = MRUtil.CreateTeamBuf(m_myDecks, true);

				if(teamBuff)
				{
					foreach(var car in m_myDecks)
					{
						if(teamBuff.TeamData.id == car.Value.Data.TeamID)
						{
							car.Value.SetExtraTeamBuff(teamBuff);
						}
					}
				}

				UI_Singleton<PvpGameUI>.Instance.SetMyLap(m_myGoalCount);
				UI_Singleton<PvpGameUI>.Instance.SetEnemyLap(m_enemyGoalCount);

				UI_Singleton<PvpGameUI>.Instance.Show();

				showStartLineCar(true);
				showStartLineCar(false);

				UI_Singleton<PvpGameUI>.Instance.SetMyDeck(decks, teamBuff);
				UI_Singleton<PvpGameUI>.Instance.SetEnemyDeck(m_enemyDecks, Enenmy.TeamBuff, Enenmy);
				// After the match animation, the traffic lights run, and their completion starts
				// the race.
				UI_Singleton<PvpGameUI>.Instance.ShowMatchAnimation(delegate()
				{
					if(m_trackLightObject)
					{
						m_trackLightObject.SetActive(false);
					}

					UI_Singleton<PvpGameUI>.Instance.ShowPlayerStatsUI();

					if(m_trafficLightsUI)
					{
						SoundManager.instance.PlaySound( SoundManager.SoundType.effect, "get_ready_voice");
						m_trafficLightsUI.Play(delegate()
						{
							SoundManager.instance.PlaySound( SoundManager.SoundType.effect, "audience", false);

							startGame();
						});
					}

					if(m_startAnimations)
					{
						m_startAnimations.Play(2f);
					}
				});
			};
		}
	}

	#endregion

	#region Car Object Function

	/// <summary>
	/// Runs on every goal crossing. In Pvp, set by Start, the start-line sound and dust need
	/// effects enabled and a 40 percent roll. An active skill ends when SkillCountDown returns
	/// true. An idle car not past its lap may start one of four skills if CheckRate passes.
	/// DidStart runs for every non-null car.
	/// </summary>
	void checkStartLineSkill(CarObject carObject)
	{
		if(carObject)
		{
			Car car = carObject ? carObject.Car : null;

			if(car)
			{
				if(MRUser.Scene == Scene.TimeAttackGame || MRUser.Scene != Scene.Pvp || (DH_Singleton<MRUser>.Instance.EffectEnabled && 0.4f > Random.value))
				{
					SoundManager.instance.PlaySound( SoundManager.SoundType.effect, Random.value < 0.5f ? "line_start" : "line_start_2", false);

					MRUtil.ShowTrackEffect(TrackEffectType.CarFireDust, carObject.cacheTransform.position);
				}

				Skill skill = car.Skill;

				if(skill)
				{
					if(MRUser.Scene != Scene.TimeAttackGame && MRUser.Scene != Scene.Pvp)
					{
						if(!car.isActiveSkill && SkillType.Warp == skill.SkillType && skill.CheckRate())
						{
							carObject.StartSkill();
						}
					}
					else
					{
						if(car.isActiveSkill)
						{
							switch(skill.SkillType)
							{
							case SkillType.TransformationBall:
								if(car.SkillCountDown())
								{
									carObject.EndSkill(true);

									// IncreaseRate is the chance of the strike effect instead of
									// the ball effect.
									if(Random.value < skill.IncreaseRate)
									{
										MRUtil.ShowTrackEffect(TrackEffectType.StrikeEffect, carObject.cacheTransform.position);
									}
									else
									{
										MRUtil.ShowTrackEffect(TrackEffectType.BallEffect, carObject.cacheTransform.position);
									}

									MRUtil.ShowTrackEffect(TrackEffectType.DustBoom, carObject.cacheTransform.position);
								}
								break;
							case SkillType.CloneTechnique:
								if(car.SkillCountDown())
								{
									carObject.EndSkill(true);

									SoundManager.instance.PlaySound( SoundManager.SoundType.effect, "skill_gold", false);
								}
								break;
							case SkillType.Phoenix:
							case SkillType.IncreaseGold:
							case SkillType.Dash:
							case SkillType.Warp:
							case SkillType.Dragon:
								if(car.SkillCountDown())
								{
									carObject.EndSkill(true);
								}
								break;
							}
						}
						else if(!carObject.FinishLap)
						{
							switch(skill.SkillType)
							{
							case SkillType.IncreaseGold:
							case SkillType.CloneTechnique:
							case SkillType.TransformationBall:
							case SkillType.Dragon:
								if(skill.CheckRate())
								{
									carObject.StartSkill();
								}
								break;
							}
						}
					}
				}
			}

			carObject.DidStart();
		}
	}

	#endregion
}
