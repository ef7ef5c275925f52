/*
 * Runs a time attack race in which the player's chosen deck cars drive the selected track one
 * after another as a relay, timed against a translucent pace car. SetTimeAttackLeagueData resets
 * all race state and opens the start popup. Slot choices in that popup go to showDeckCarObjects,
 * and closing it stages the first car, shows the traffic lights and then calls StartGame. Each
 * car's goal callback counts team laps, then stages and launches the next deck car through
 * m_pivotCar, or calls EndGame after the last one. EndGame grades the elapsed time, grants rewards
 * and shows a result popup whose close reloads the progress floor.
 */
using UnityEngine;
using System.Collections;

public class TimeAttackGameLayer : UI_Singleton<TimeAttackGameLayer>
{
	[HideInInspector]
	public float GoldPerSec = 0;

	[Header("Car Sprites")]
	public Sprite[] m_carObjectSprites;

	[Header("Track Objects")]
	public TrackObject[] m_trackObjects;
	/// <summary>
	/// Track currently shown; null until EnterTrack finds a track with a matching ID.
	/// </summary>
	private TrackObject m_selectTrackObject = null;

	[Header("Other")]
	public TrafficLightsUI m_trafficLightsUI;
	public TweenAnimations m_startAnimations;
	public GameObject m_warningLightObject;
	public FlagUI m_flagUI;

	[Header("Car")]
	public GameObject m_carPrefabObject;
	public Transform m_carParent;
	/// <summary>
	/// Pool of the CarObjects made by createCarObject; getCacheCarObject reuses entries whose
	/// Status is Cache before creating new ones.
	/// </summary>
	private System.Collections.Generic.List<CarObject> m_carObjects = new System.Collections.Generic.List<CarObject> ();

	[Header("Waiting Point")]
	public Transform[] TimeAttackWaitingPoints;
	public GameObject[] m_waitingPointCoverObjects;

	/// <summary>
	/// Maps a deck slot index to its chosen Car and to the CarObject showing it; showDeckCarObjects
	/// fills and empties both together, and every reset clears them.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, Car> m_deckCars = new System.Collections.Generic.Dictionary<int, Car> ();
	private System.Collections.Generic.Dictionary<int, CarObject> m_deckCarObjects = new System.Collections.Generic.Dictionary<int, CarObject> ();
	private TimeAttackStartPopup m_timeAttackStartPopup = null;

	private float m_elapsedTime = 0;
	private bool m_isPlay = false;
	private bool isPlayLast10SecSound = false;

	/// <summary>
	/// Index of the next deck slot to launch; playStartLineCar advances it, so m_pivotCar-1 is the
	/// car currently driving.
	/// </summary>
	private int m_pivotCar = 0;
	/// <summary>
	/// Laps finished by the whole team across all cars, compared with TotalLapCount.
	/// </summary>
	private int m_goalInCount = 0;
	/// <summary>
	/// Elapsed time at the previous goal; a lap time is m_elapsedTime minus this value.
	/// </summary>
	private float m_preLapTime = 0;

	private TimeAttackLeagueData m_currentTimeAttackLeagueData = null;

	/// <summary>
	/// Translucent pace car spawned when the first deck car launches; EndGame hides it again.
	/// </summary>
	private CarObject m_dummyCarObject = null;

	/// <summary>
	/// Linear search by sprite asset name; returns null when no sprite matches.
	/// </summary>
	public Sprite GetCarSprite (string s)
	{
		for (int i = 0; i < m_carObjectSprites.Length; i++) {
			if (s.Equals (m_carObjectSprites [i].name)) {
				return m_carObjectSprites [i];
			}
		}
		return null;
	}

	public TrackObject SelectTrackObject
	{
		get{return m_selectTrackObject;}
	}

	public void InitTracks ()
	{
		for (int i = 0; i < m_trackObjects.Length; i++) {
			m_trackObjects [i].Init ();
		}
	}

	public TrackObject GetTrackObject (int id)
	{
		for (int i = 0; i < m_trackObjects.Length; i++) {
			if (m_trackObjects [i].ID == id) {
				return m_trackObjects [i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns false and changes nothing when the requested track is already shown. Otherwise it
	/// hides the old track and all cars, then shows the new track. It still returns true when no
	/// track has the ID, which leaves m_selectTrackObject null.
	/// </summary>
	public bool EnterTrack (int id)
	{
		if (m_selectTrackObject) {
			if (m_selectTrackObject.ID == id) {
				return false;
			} else {
				m_selectTrackObject.Hide ();
			}
		}
		ClearTrack ();

		m_selectTrackObject = GetTrackObject (id);
		if (m_selectTrackObject) {
			m_selectTrackObject.Show ();
		}
		return true;
	}

	/// <summary>
	/// Hides every pooled car, including the pace car, but keeps them in the pool.
	/// </summary>
	public void ClearTrack ()
	{
		for (int i = 0; i < m_carObjects.Count; i++) {
			m_carObjects [i].Hide ();
		}
	}

	/// <summary>
	/// Returns the first pooled car in Cache status, or a newly created one when none is free.
	/// </summary>
	private CarObject getCacheCarObject ()
	{
		for (int i = 0; i < m_carObjects.Count; i++) {
			if (m_carObjects [i].Status == CommonStatus.Cache) {
				return m_carObjects [i];
			}
		}
		return createCarObject ();
	}

	private CarObject createCarObject ()
	{
		// Returns null when the prefab or parent is not assigned, so callers must check the
		// result.
		if (m_carPrefabObject && m_carParent) {
			return Util.CreateObject<CarObject> (m_carParent, m_carPrefabObject, m_carObjects);
		}

		return null;
	}

	public Transform GetTimeAttackWaitingPoint (int index)
	{
		// An index at or beyond the number of waiting points gives null.
		if (TimeAttackWaitingPoints.Length > index) {
			return TimeAttackWaitingPoints [index];
		}
		return null;
	}

	/// <summary>
	/// Activates every cover, hiding all waiting slots again; showStartLineCar deactivates a slot's
	/// cover when its car moves to the start line.
	/// </summary>
	public void ClearWaitingPointCovers ()
	{
		for (int i = 0; i < m_waitingPointCoverObjects.Length; i++) {
			m_waitingPointCoverObjects [i].SetActive (true);
		}
	}

	public bool isPlay
	{
		get{return m_isPlay;}
	}

	void Start ()
	{
		// The scene is registered and music started before the tracks are initialised and the
		// progress floor is loaded, which opens the start popup.
		MRUser.Scene = Scene.TimeAttackGame;

		SoundManager.instance.PlayBgm ( SoundManager.SoundType.bgm, SoundManager.bgmSoundName.bgm_timeattack.ToString (), 1f );

		InitTracks ();
		SetLastTimeAttackFloor ();
	}

	/// <summary>
	/// Target of the 3-second Invoke scheduled in Update; any still-pending invoke is cancelled
	/// before the light is turned off.
	/// </summary>
	private void hideWarningLight ()
	{
		if (IsInvoking ("hideWarningLight")) {
			CancelInvoke ("hideWarningLight");
		}
		
		if (m_warningLightObject) {
			m_warningLightObject.SetActive (false);
		}
	}

	public void SetLastTimeAttackFloor ()
	{
		SetTimeAttackLeagueData (TimeAttackLeagueManager.Instance.GetProgressFloorData());
	}

	/// <summary>
	/// Before the new data is loaded, every per-race counter is reset, both deck dictionaries are
	/// emptied, and the cars, covers, flag and warning light are hidden, so a retry starts fresh.
	/// With null data no track is entered, no popup opens and the lap counter shows 0 of 6.
	/// </summary>
	public void SetTimeAttackLeagueData (TimeAttackLeagueData timeAttackLeagueData)
	{
		m_currentTimeAttackLeagueData = timeAttackLeagueData;

		m_pivotCar = 0;
		m_goalInCount = 0;
		m_preLapTime = 0;
		m_elapsedTime = 0;
		isPlayLast10SecSound = false;

		ClearTrack ();
		
		m_deckCarObjects.Clear ();
		m_deckCars.Clear ();
		
		ClearWaitingPointCovers ();
		
		if (m_flagUI) {
			m_flagUI.Hide ();
		}
		
		if (m_warningLightObject) {
			m_warningLightObject.SetActive (false);
		}

		TimeAttackGameUI.Instance.ClearPlayerTime ();
		TimeAttackGameUI.Instance.ClearLabTime ();

		if (timeAttackLeagueData)
		{
			EnterTrack (timeAttackLeagueData.TimeAttackTrackID);
			showTimeAttackStartPopup (timeAttackLeagueData);
		}

		TimeAttackGameUI.Instance.SetLapCount (0, timeAttackLeagueData ? timeAttackLeagueData.TotalLapCount : 6);
		TimeAttackGameUI.Instance.SetTimeAttackLeagueData (timeAttackLeagueData);
		TimeAttackGameUI.Instance.Hide ();
	}

	private void showTimeAttackStartPopup( TimeAttackLeagueData timeAttackLeagueData )
	{
		// Does nothing while a start popup is already open; the destroy callback nulls the
		// reference so that the next reset can open another.
		if (null == m_timeAttackStartPopup) {
			// Each slot change in the popup is forwarded with the slot index and the chosen car,
			// or with null when the slot is emptied.
			TimeAttackStartPopupData timeAttackStartPopupData = new TimeAttackStartPopupData( timeAttackLeagueData, (int index, Car selectCar) => {
				showDeckCarObjects (index, selectCar);
			});

			m_timeAttackStartPopup =  PopupUI.ShowPopup (PopupType.TimeAttackStartPopup, timeAttackStartPopupData,
				() => {
					showStartLineCar ();

					TimeAttackGameUI.Instance.Show ();
					if (m_trafficLightsUI) {
						m_trafficLightsUI.Play (()=>{
							Debug.Log ("Finish");
							StartGame ();
						});
					}

					if (m_startAnimations) {
						m_startAnimations.Play (2);
					}
				}) as TimeAttackStartPopup;
			m_timeAttackStartPopup.onDestoryCallback = () => {
				m_timeAttackStartPopup = null;
			};
		}
	}

	/// <summary>
	/// A non-null car assigns or replaces the slot's car, reuses the slot's CarObject or takes one
	/// from the pool, and parks it at the slot's waiting point. A null car hides that slot's object
	/// and removes the slot. A car is placed and given a goal callback only when both the object
	/// and the waiting point exist.
	/// </summary>
	private void showDeckCarObjects (int index, Car car)
	{
		if (car) {
			if (m_deckCars.ContainsKey (index)) {
				m_deckCars [index] = car;
			} else {
				m_deckCars.Add (index, car);
			}

			CarObject cObj = null;
			if (m_deckCarObjects.ContainsKey (index)) {
				cObj = m_deckCarObjects [index];
			} else {
				cObj = getCacheCarObject ();
				m_deckCarObjects.Add (index, cObj);
			}

			Transform tr = GetTimeAttackWaitingPoint (index);
			if (cObj && tr) {
				cObj.Play (m_selectTrackObject, car, GetCarSprite (car.Data.IngameSpriteName), false);
				cObj.cacheTransform.position = tr.position;
				
				// Reassigning the slot replaces this callback, so it always refers to this slot's
				// object. Goals that arrive before StartGame sets m_isPlay are ignored.
				cObj.OnGoalinCallback = (int goalCount) => {
					
					if( m_isPlay ){
						m_goalInCount++;
						
						// Example: a goal at 31.5 s after a previous goal at 20 s gives a lap time
						// of 11.5 s.
						float curTm = m_elapsedTime - m_preLapTime;
						
						TimeAttackGameUI.Instance.SetLapCount(m_goalInCount, m_currentTimeAttackLeagueData.TotalLapCount);
						TimeAttackGameUI.Instance.AddLapTimeText(m_goalInCount, curTm);
						
						// With 6 laps, the caster announces the last lap when the fifth goal is
						// counted.
						if( m_currentTimeAttackLeagueData.TotalLapCount - 1 == m_goalInCount )
						{
							CasterManager.Instance.Show(CasterTiriggerType.TimeAttackLastLap);
						}
						
						m_preLapTime = m_elapsedTime;
						
						Debug.Log(string.Format("GoalCount: {0}", m_currentTimeAttackLeagueData.GetTrackGoalCount(m_pivotCar-1)));
						// GetTrackGoalCount(m_pivotCar-1) is the number of goals the driving car
						// must make. With 3 goals, goal 2 moves the next car to the start line.
						// Goal 3 either launches that car or, once every deck car has driven, ends
						// the race.
						if( m_currentTimeAttackLeagueData.GetTrackGoalCount(m_pivotCar-1) - 1 == goalCount )
						{
							showStartLineCarWithDelay( 0.2f );
						}
						else
						{
							if( m_currentTimeAttackLeagueData.GetTrackGoalCount(m_pivotCar-1) == goalCount )
							{
								// m_pivotCar counts launched cars, so it equals m_deckCars.Count
								// once the last car has started.
								if( m_pivotCar < m_deckCars.Count ){
									cObj.StopBezierFollow();
									cObj.Hide();
									cObj.Car.EndSkill();

									playStartLineCar();
									cObj.PlayBezierFollow(m_selectTrackObject, m_currentTimeAttackLeagueData.GetTrackGoalCount(m_pivotCar-1));
									MRUtil.ShowTrackEffect(TrackEffectType.DustBoom, cObj.cacheTransform.position );


								}else{
									EndGame();
								}
							}
						}
					}
				};
			}
		} else if (m_deckCarObjects.ContainsKey (index)) {
			CarObject cObj = m_deckCarObjects [index];
			if (cObj) {
				cObj.Hide ();
				cObj.Car.EndSkill ();
			}
			m_deckCarObjects.Remove (index);
			m_deckCars.Remove (index);
		}
	}

	private void showStartLineCarWithDelay( float delay )
	{
		// Only the latest staging request survives; this also stops any other coroutine running on
		// this component.
		StopAllCoroutines ();
		StartCoroutine ( moveStartLineCarWithDelay(delay) );
	}

	private IEnumerator moveStartLineCarWithDelay( float delay )
	{
		yield return new WaitForSeconds (delay);
		showStartLineCar ();
	}

	/// <summary>
	/// Moves the car in slot m_pivotCar to the track's starting point and uncovers its waiting
	/// slot; does nothing if that slot has no car.
	/// </summary>
	private void showStartLineCar ()
	{
		if (m_deckCarObjects.ContainsKey (m_pivotCar)) {
			CarObject carObject = m_deckCarObjects [m_pivotCar];
			if (carObject) {
				carObject.cacheTransform.position = SelectTrackObject.StartingPointUI.cacheTransform.position;
			}
			
			if( m_waitingPointCoverObjects.Length > m_pivotCar )
				m_waitingPointCoverObjects[m_pivotCar].SetActive(false);
		}
	}

	/// <summary>
	/// Sends the car in slot m_pivotCar along the track for its goal count and advances m_pivotCar;
	/// before the first car it also spawns the pace car.
	/// </summary>
	private void playStartLineCar ()
	{
		if (m_pivotCar == 0) {
			// Route points per second at the lap pace of goal time index 2: 40 routes, a 60 s goal
			// and 6 laps give 40 / (60 / 6) = 4.
			float speed = SelectTrackObject.GetRouteCount () / ( m_currentTimeAttackLeagueData.GetGoalTimeSec(2) / m_currentTimeAttackLeagueData.TotalLapCount );
			Car dummyCar = new Car (CarTable.GetData (1001), speed, 1, 1);
			CarObject dummyCarObject = getCacheCarObject ();
			if (dummyCarObject) {
				dummyCarObject.Play (m_selectTrackObject, dummyCar, GetCarSprite (dummyCar.Data.IngameSpriteName), true);
				dummyCarObject.SetSpriteColor(new Color(1, 1, 1, 0.5f));
				MRUtil.ShowTrackEffect(TrackEffectType.NightMareSmokeEffectObject, dummyCarObject);
			}
			m_dummyCarObject = dummyCarObject;
		}
		
		if (m_deckCarObjects.ContainsKey (m_pivotCar)) {
			CarObject cObj = m_deckCarObjects [m_pivotCar];
			if (cObj) {
				// On the team's final lap, reaching the last route point disables touch input and
				// shows the finish flag; the result popup coroutines turn touch back on.
				cObj.PlayBezierFollow (m_selectTrackObject, m_currentTimeAttackLeagueData.GetTrackGoalCount (m_pivotCar), (int route) => {
					if( m_goalInCount == m_currentTimeAttackLeagueData.TotalLapCount-1 )
					{
						if( SelectTrackObject && SelectTrackObject.GetRouteCount()-1 == route )
						{	
							UICamera.ValidTouch = false;
							if( m_flagUI )
							{
								m_flagUI.Show();
							}
						}
					}
				});
				MRUtil.ShowTrackEffect(TrackEffectType.CarStart, cObj.cacheTransform.position );
				MRUtil.ShowTrackEffect(TrackEffectType.TimeAttackMyCar, cObj);
			}
			
			m_pivotCar++;
			// For a car whose goal count is 1, its launch is the one-before-last point, so the
			// next car is staged straight away.
			if (m_currentTimeAttackLeagueData.GetTrackGoalCount (m_pivotCar - 1) - 1 == 0) {
				showStartLineCarWithDelay (0.2f);
			}
		}
	}

	void Update ()
	{
		// The timer advances only while m_isPlay is set. The last-10-seconds cue fires once, when
		// elapsed time reaches goal time index 0 minus 10 (at 50 s for a 60 s goal), and the
		// warning light then stays on for 3 s.
		if (m_isPlay) {
			m_elapsedTime += Time.deltaTime;
			TimeAttackGameUI.Instance.SetPlayTime (m_elapsedTime);
			
			if (m_currentTimeAttackLeagueData &&
				!isPlayLast10SecSound && 
			    m_elapsedTime >= m_currentTimeAttackLeagueData.GetGoalTimeSec (0) - 10) {

				isPlayLast10SecSound = true;
				SoundManager.instance.PlaySound (SoundManager.SoundType.effect, "last_10sec", false);
				
				if (m_warningLightObject) {
					m_warningLightObject.SetActive (true);
				}

				Invoke ("hideWarningLight", 3f);
			}
		}
	}

	/// <summary>
	/// Launches the current car on every call. Only the first call, while not playing, starts the
	/// timer and records the stage as in progress with the deck's car IDs in dictionary order.
	/// </summary>
	public void StartGame ()
	{
		CasterManager.Instance.Show(CasterTiriggerType.TimeAttackStart);
		playStartLineCar ();

		if (!m_isPlay) {
			m_isPlay = true;
			SoundManager.instance.PlaySound ( SoundManager.SoundType.effect, "skill_power", false );
			
			System.Collections.Generic.List<int> carIDs = new System.Collections.Generic.List<int>();
			foreach(var pair in m_deckCars)
			{
				carIDs.Add(pair.Value.Data.id);
			}
			TimeAttackLeagueManager.Instance.Add(new TimeAttackLeagueStorage(m_currentTimeAttackLeagueData.id, CommonMissionStatus.Progress, carIDs));
			TimeAttackLeagueManager.Instance.EnterTimeAttack();
		}
	}

	/// <summary>
	/// Stops the timer, hides the pace car and grades the elapsed time; a grade of -1 is a failure,
	/// any higher grade a success.
	/// </summary>
	public void EndGame ()
	{
		if (m_warningLightObject) {
			m_warningLightObject.SetActive (false);
		}

		if (m_flagUI) {
			m_flagUI.Play ();
		}

		MRUser.Instance.SaveQuitTime ();
		
		TimeAttackLeagueManager.Instance.CheckReset ();

		m_isPlay = false;
		TimeAttackGameUI.Instance.SetPlayTime (m_elapsedTime);
		
		if (m_dummyCarObject) {
			m_dummyCarObject.Hide ();
			m_dummyCarObject.Car.EndSkill ();
		}

		if (m_currentTimeAttackLeagueData) {
			
			int successGrade = m_currentTimeAttackLeagueData.CheckSuccessGrade (m_elapsedTime);

			TimeAttackLeagueManager.Instance.Finish (m_currentTimeAttackLeagueData.id, successGrade, (-1 < successGrade) ? CommonMissionStatus.Complete : CommonMissionStatus.Fail);
			Debug.Log (string.Format ("Star {0}", successGrade));
			
			if (-1 < successGrade) {
				// Grants every reward pool up to and including the grade, so grade 1 grants pools
				// 0 and 1.
				for (int i = 0; i < m_currentTimeAttackLeagueData.RewardPoolIDs.Length; i++) {
					if (i <= successGrade) {
						RewardPoolData rewardPoolData = RewardPoolTable.GetData(m_currentTimeAttackLeagueData.RewardPoolIDs[i]);
						if (rewardPoolData)
							MRUtil.ReceiveRewardPool (rewardPoolData, 1);
					}
				}
				
				// The score is the stage id plus the fraction of goal time left, times 1000. Stage
				// 3 cleared in 45 s of 60 gives (0.25 + 3) * 1000 = 3250, so a higher stage
				// outranks any time on a lower one. Only a larger score replaces the saved one.
				int clearTime = (int)(((1.0f - ( m_elapsedTime / m_currentTimeAttackLeagueData.GetGoalTimeSec (0))) + m_currentTimeAttackLeagueData.id) * 1000);
				if (PlayerPrefs.GetInt (Config.SAVE_TIME_ATTACK_HIGH_RANK_KEY, 0) < clearTime) {
					PlayerPrefs.SetInt (Config.SAVE_TIME_ATTACK_HIGH_RANK_KEY, clearTime);
				}
				
				StartCoroutine (ShowSuccessPopup (0.4f, successGrade));
			} else {
				StartCoroutine (ShowFailPopup (0.4f));
			}

		}
	}

	/// <summary>
	/// Logs the stage clear to Firebase when it is enabled and to the daily analytics counter when
	/// valid, then shows the success popup. Touch input is restored even without league data.
	/// </summary>
	private IEnumerator ShowSuccessPopup (float delay, int successGrade)
	{
		yield return new WaitForSeconds (delay);
		
		if (m_currentTimeAttackLeagueData) {
			if( Config.IsFirebaseEnabled )
				Firebase.Analytics.FirebaseAnalytics.LogEvent(string.Format("timeattack_stage{0}_clear", m_currentTimeAttackLeagueData.id), "percent", 1.0);
			if( AnalyticsManager.Instance.isValid(string.Format("timeattack_stage{0}_clear", m_currentTimeAttackLeagueData.id)))
				AnalyticsManager.Instance.Set( AnalyticsDateType.Daily, string.Format("timeattack_stage{0}_clear", m_currentTimeAttackLeagueData.id) );
				
			TimeAttackResultSuccessPopupData timeAttackResultSuccessPopupData = new TimeAttackResultSuccessPopupData (	m_elapsedTime,
				successGrade,
				m_currentTimeAttackLeagueData);

			PopupUI.ShowPopup (PopupType.TimeAttackResultSuccessPopup, timeAttackResultSuccessPopupData, () => {
				SetLastTimeAttackFloor();
			});
		}
		
		UICamera.ValidTouch = true;
	}

	/// <summary>
	/// Shows the fail popup after the delay; closing it reloads the progress floor, and touch input
	/// is restored either way.
	/// </summary>
	private IEnumerator ShowFailPopup (float delay)
	{
		yield return new WaitForSeconds (delay);
		
		if (m_currentTimeAttackLeagueData) {
			TimeAttackResultFailPopupData timeAttackResultFailPopupData = new TimeAttackResultFailPopupData (	m_elapsedTime,
				m_currentTimeAttackLeagueData);

			PopupUI.ShowPopup (PopupType.TimeAttackResultFailPopup, timeAttackResultFailPopupData, () => {
				SetLastTimeAttackFloor();
			});
		}
		
		UICamera.ValidTouch = true;
	}
}
