/*
 * Runs the in-game track scene: it keeps a reusable pool of CarObject instances, the selected
 * TrackObject, and counts of playing and rare cars, and it recomputes team buffs and gold per
 * second whenever cars enter or leave. Start loads data, initializes tracks, enters the stored
 * selected track (which hides old cars and replays stored play keys up to the slot limit), starts
 * a periodic car-box drop loop and chains the launch popups. PlayCar and OutCar adjust the play
 * count and stored play keys, then call CheckTeamBuff before UpdateTrackGoldPerSec. Each played
 * car object carries a goal-in callback that pays out through finishTrack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 게임 레이어
/// - CarObject
/// </summary>
public class GameLayer : UI_Singleton<GameLayer>
{
    /// <summary>
    /// ♣ CarObject Sprites
    /// </summary>
    [Header("Car Sprites")]
    public Sprite[] m_carObjectSprites;

    /// <summary>
    /// ♣ Track Objects
    /// </summary>
    [Header("Track Objects")]
    public TrackObject[] m_trackObjects;

    /// <summary>
    /// Recomputed from scratch by UpdateTrackGoldPerSec as the sum over playing car objects; hidden
    /// in the inspector but public so other code can read it.
    /// </summary>
    [HideInInspector]
    public float GoldPerSec;

    /// <summary>
    /// ♣ 선택한 트랙오브젝트
    /// </summary>
    TrackObject m_selectTrackObject;

    /// <summary>
    /// ♣ 차 오브젝트 프리팹
    /// </summary>
    [Header("Car")]
    public GameObject m_carPrefabObject;

    /// <summary>
    /// ♣ 차 오브젝트 생성 위치
    /// </summary>
    public Transform m_carParent;

    /// <summary>
    /// ♣ 차 오브젝트 리스트
    /// </summary>
    List<CarObject> m_carObjects = new List<CarObject>();

    /// <summary>
    /// ♣ 플레이하는 차의 수
    /// </summary>
    int m_playCarCount = 0;

    /// <summary>
    /// 플레이 희귀 자동차 수
    /// </summary>
    public int PlayRareCarCount = 0;

    /// <summary>
    /// 차 이미지 가져오기
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public Sprite GetCarSprite(string s)
    {
        // Linear search by sprite asset name, returning the first match or null when none matches;
        // s must not be null or the Equals call throws.
        for (int i = 0; i < m_carObjectSprites.Length; i++)
        {
            if (s.Equals(m_carObjectSprites[i].name))
            {
                return m_carObjectSprites[i];
            }
        }
        return null;
    }

    /// <summary>
    /// ♣ 선택한 트랙오브젝트
    /// </summary>
    /// <value>The select track object.</value>
    public TrackObject SelectTrackObject
    {
        get
        {
            return m_selectTrackObject;
        }
    }

    /// <summary>
    /// ♣ 모든 트랙오브젝트 초기화
    /// </summary>
    public void InitTracks()
    {
        // Called from Start before EnterTrack so every track object is initialized before one is
        // shown.
        for (int i = 0; i < m_trackObjects.Length; i++)
        {
            m_trackObjects[i].Init();
        }
    }

    /// <summary>
    /// ♣ 트랙오브젝트 가져오기
    /// </summary>
    /// <returns>The track object.</returns>
    public TrackObject GetTrackObject(int id)
    {
        // Returns the first track whose ID matches, or null; EnterTrack tolerates the null by
        // skipping Show.
        for (int i = 0; i < m_trackObjects.Length; i++)
        {
            if (m_trackObjects[i].ID == id)
            {
                return m_trackObjects[i];
            }
        }
        return null;
    }

    /// <summary>
    /// ♣ 선택한 트랙에 진입
    /// </summary>
    /// <returns><c>true</c>, if track was entered, <c>false</c> otherwise.</returns>
    /// <param name="id">Identifier.</param>
    public bool EnterTrack(int id)
    {
        // Unity object truthiness, so a destroyed track object also counts as no selection.
        if (m_selectTrackObject)
        {
            if (m_selectTrackObject.ID == id)
            {
                // Re-entering the current track is a no-op that leaves cars running and reports
                // false.
                return false;
            }
            else
            {
                m_selectTrackObject.Hide();
            }
        }
        // Runs even when nothing was selected before, so counts and CarManager state always start
        // from zero for the new track.
        ClearTrack();

        // Can become null if the id is unknown, in which case updateTrackSlotCount does nothing.
        m_selectTrackObject = GetTrackObject(id);
        if (m_selectTrackObject) m_selectTrackObject.Show();

        updateTrackSlotCount();

        UpdateTrackGoldPerSec();
        // Replays stored cars onto the new track; each PlayCar call also recomputes buffs and
        // gold.
        restartCarObjects();

        return true;
    }

    /// <summary>
    /// 트랙 클리어
    /// </summary>
    public void ClearTrack()
    {
        // Objects are only hidden, not removed, so they stay in m_carObjects for getCacheCarObject
        // to reuse.
        for (int i = 0; i < m_carObjects.Count; i++)
        {
            m_carObjects[i].Hide();
        }
        m_playCarCount = 0;
        PlayRareCarCount = 0;

        CarManager.Instance.ClearCars();
    }

    /// <summary>
    /// Walks the stored play keys in order; the first TotalTrackSlotCount keys are replayed and the
    /// rest, plus keys with no car, are dropped from storage. Example: 5 stored keys and 3 slots
    /// replays indices 0 to 2 and removes indices 3 and 4. A key whose car exists but has no garage
    /// slot is neither replayed nor removed.
    /// </summary>
    private void restartCarObjects()
    {
        List<int> playCarKeys = StorageManager.Instance.PlayCarKeys;
        List<int> removeCarKeys = new List<int>();

        for (int i = 0; i < playCarKeys.Count; i++)
        {
            if (i < TrackManager.Instance.selectTrack.TotalTrackSlotCount)
            {
                Car select_car = CarManager.Instance.GetCarWithKey(playCarKeys[i]);
                if (select_car)
                {
                    CarSlot slot = UI_Singleton<GarageUI>.Instance.GetCarSlotWithCarKey(select_car.Data.Type, select_car.Data.TeamID, playCarKeys[i]);
                    if (slot)
                    {
                        // isSave is false because the key is already in PlayCarKeys; saving would
                        // add it again.
                        this.PlayCar(select_car, false);
                        select_car.SetStatus(CarStatus.Play);
                        slot.Refresh();
                    }
                }
                else
                {
                    removeCarKeys.Add(playCarKeys[i]);
                }
            }
            else
            {
                removeCarKeys.Add(playCarKeys[i]);
            }
        }

        // Removal happens once after the loop, and only when something was collected.
        if (0 < removeCarKeys.Count)
        {
            StorageManager.Instance.RemovePlayCar(removeCarKeys);
        }
    }

    #region MonoBehaviour

    void Start()
    {
        // Static tables and user data load before tracks are initialized and entered, since
        // EnterTrack reads the selected track and the stored play keys.
        MRUser.Scene = Scene.Game;

        SoundManager.instance.PlayBgm(SoundManager.SoundType.bgm, SoundManager.bgmSoundName.bgm_ingame.ToString(), 1f);

        MRUser.LoadStaticDatas();
        MRUser.Instance.LoadDatas();
		InitTracks();

		// EnterTrack computes gold itself; the else branch still pushes a value to GameUI, which
		// is 0 here because no car objects exist yet.
		if (TrackManager.Instance.selectTrack)
		{
            this.EnterTrack(TrackManager.Instance.selectTrack.Data.id);
		}
        else
        {
			UpdateTrackGoldPerSec();
        }

        updateTrackSlotCount();

        StopCoroutine(CheckDropCarBox());
        // Starts the endless drop-check loop for this component.
        StartCoroutine(CheckDropCarBox());

        // 첫 게임 실행
        if (PlayerPrefs.GetInt(Config.SAVE_FIRST_ENTER_GAME_KEY, 0) == 0)
        {
            // First launch chains the data info popup, then help, then attendance, each opened
            // from the previous one's destroy callback.
            var datasavepopup = PopupUI.ShowPopup(PopupType.DataSaveLoadInfoPopup);
            datasavepopup.onDestoryCallback = () =>
            {
                HelpPopupData helpData = new HelpPopupData(true);
                var helppopup = PopupUI.ShowPopup(PopupType.HelpPopup, helpData);
                if (helppopup)
                {
                    helppopup.onDestoryCallback = () =>
                    {
                        var attendance = PopupUI.ShowPopup(PopupType.AttendancePopup);
                        if (attendance)
                        {
                            attendance.onDestoryCallback = () =>
                            {
                                // The first-enter flag is set only when the attendance popup
                                // closes, so a launch that ends earlier repeats the whole chain
                                // next time.
                                PlayerPrefs.SetInt(Config.SAVE_FIRST_ENTER_GAME_KEY, 1);
                            };
                        }
                    };
                }
            };
            // Set immediately, so the info-popup counter starts at 1 after the first launch.
            PlayerPrefs.SetInt(Config.DATA_SAVE_LOAD_INFO_POPUP_COUNT, 1);
        }
        else
        {
            // 데이터 저장 불러오기 팝업
            if (PlayerPrefs.GetInt(Config.DATA_SAVE_LOAD_INFO_POPUP_COUNT, 0) < 5)
            {
                // Later launches show the info popup while the counter is below 5: with the
                // counter at 1 after the first launch, it appears on four more launches (counts 1
                // to 4), then the else branch is used.
                var datasavepopup = PopupUI.ShowPopup(PopupType.DataSaveLoadInfoPopup);
                datasavepopup.onDestoryCallback = () =>
                {
                    // 출석체크
                    if (AttendanceManager.Instance.Valid)
                    {
                        PopupUI.ShowPopup(PopupType.AttendancePopup);
                    }

                    // Offline reward follows attendance inside the callback, so it waits for the
                    // info popup to close.
                    MRUtil.ShowOfflineRewardPopup();
                };
                PlayerPrefs.SetInt(Config.DATA_SAVE_LOAD_INFO_POPUP_COUNT, PlayerPrefs.GetInt(Config.DATA_SAVE_LOAD_INFO_POPUP_COUNT, 0) + 1);
            }
            else
            { 
                // 출석체크
                if (AttendanceManager.Instance.Valid)
                {
                    PopupUI.ShowPopup(PopupType.AttendancePopup);
                }

                MRUtil.ShowOfflineRewardPopup();
            }
        }

        // These run right away in every branch, without waiting for any popup callback.
        MRUser.Instance.ShowServiceEndPopup();
        MRUser.Instance.ShowCrossBannerPopup();
        
        MRUtil.ShowTimeAttackOpenPopup();
        MRUtil.ShowPvpOpenPopup();

        // Billing is initialized last, after all popups are queued.
        VoxelBusters.DesignPatterns.SingletonPattern<BillingManager>.Instance.init();
    }

    #endregion

    private void ChangeTrackSlot()
    {
        // 트랙슬롯 개수 갱신
        updateTrackSlotCount();
    }

    #region # 플레이할 수 있는 트랙슬롯 개수 갱신

    /// <summary>
    /// Needs both the track object and the track data; it passes the playing count with the free
    /// and paid slot counts for the starting-point display.
    /// </summary>
    private void updateTrackSlotCount()
    {
        if (m_selectTrackObject && TrackManager.Instance.selectTrack)
		    // 텍스트 갱신
            m_selectTrackObject.SetStartingPointCount(m_playCarCount, TrackManager.Instance.selectTrack.FreeTrackSlotCount, TrackManager.Instance.selectTrack.PayTrackSlotCount);
    }

    /// <summary>
    /// 트랙 초당 골드 갱신, 이 함수는 자주 불리지 않음
    /// </summary>
    public void UpdateTrackGoldPerSec()
    {
        // Reset before summing so repeated calls never accumulate; any playing car requires
        // m_selectTrackObject to be non-null.
        GoldPerSec = 0;

        for (int i = 0; i < m_carObjects.Count; i++)
        {
            if (m_carObjects[i].Status == global::CommonStatus.Play)
            {
                GoldPerSec += m_selectTrackObject.GetTrackGoldPerSecWithCar(m_carObjects[i].Car);
            }
        }

        // Pushes the total to the UI and to MRUser's high-value save.
        UI_Singleton<GameUI>.Instance.SetTrackGoldPerSec(GoldPerSec);
        MRUser.Instance.SaveHighGoldPerSec(GoldPerSec);
    }

    #endregion

    #region # 상자 벌기

    /// <summary>
    /// StopAllCoroutines stops every coroutine on this component, so the drop interval restarts
    /// from zero after the immediate check.
    /// </summary>
    private void RefreshDropCarBox()
    {
        CarBoxManager.Instance.CheckDropCarbox();
        StopAllCoroutines();
        StartCoroutine(CheckDropCarBox());
        UI_Singleton<GarageUI>.Instance.RefreshSavedReward();
    }

    IEnumerator CheckDropCarBox()
    {
        while (true)
        {
            // The first check happens one full interval after the loop starts, not at once.
            yield return new WaitForSeconds(Config.DROP_CAR_BOX_NORMAL_TIME_SEC);
            CarBoxManager.Instance.CheckDropCarbox();
        }
    }

    #endregion

    /// <summary>
    /// ♣ 차 플레이;
    /// </summary>
    /// <returns><c>true</c>, if car was played, <c>false</c> otherwise.</returns>
    /// <param name="car">Car.</param>
    public bool PlayCar(Car car, bool isSave = true)
    {
        // 트랙 슬롯이 모두차면 패스
        if (TrackManager.Instance.selectTrack == null || TrackManager.Instance.selectTrack.TotalTrackSlotCount <= m_playCarCount
           || null == m_selectTrackObject || car == null) return false;

        // 차 오브젝트 생성
        if (car)
        {
            // Past the guard, a cached object is reused or a new one is created; if that yields
            // null (no prefab or parent), nothing is played, yet buffs and gold are still
            // recomputed and true is returned.
            CarObject carObject = getCacheCarObject();
            if (carObject)
            {
                carObject.Play(m_selectTrackObject, car, GetCarSprite(car.Data.IngameSpriteName));
                // The callback is reassigned on every play, so a reused object always rewards
                // through its current car.
                carObject.OnGoalinCallback = (int goalCount) => finishTrack(carObject);
                carObject.BezierFollow.SetGoalInAction(carObject.OnGoalinCallback, 0, .5f);
                // The guard compares this count to TotalTrackSlotCount: with 3 slots and a count
                // of 3, the next PlayCar returns false.
                m_playCarCount++;

                updateTrackSlotCount();

                QuestManager.Instance.AddQuestValue(QuestType.TrackStart, 1, car.Data.id);
                AchievementManager.Instance.AddAchievementValue(AchievementType.TrackStart, 1, car.Data.id);

                if(UI_Singleton<GameLayer>.Instance.SelectTrackObject)
                {
                    MRUtil.ShowTrackEffect(TrackEffectType.CarStart, UI_Singleton<GameLayer>.Instance.SelectTrackObject.StartingPointUI.cacheTransform.position);
                }

                // False only when restoring stored cars, whose keys are already saved.
                if (isSave)
                {
                    StorageManager.Instance.AddPlayCar(car.UniqueKey);
                }

                // The PlayerPrefs flag limits this analytics event to the first race start on the
                // device.
                if (Config.IsFirebaseEnabled && PlayerPrefs.GetInt(Config.FIREBASE_RACE_START, 0) == 0)
                {
                    Firebase.Analytics.FirebaseAnalytics.LogEvent("race_start", "percent", 1d);
                    PlayerPrefs.SetInt(Config.FIREBASE_RACE_START, 1);
                }

                if (car.Data.Type == GarageType.Rare)
                {
                    PlayRareCarCount++;
                }
            }
        }
        
        // CheckTeamBuff updates the active buffs and each playing car's EqualsTeamCarCount before
        // gold per second is summed.
        CheckTeamBuff();

        UpdateTrackGoldPerSec();

        return true;
    }

    /// <summary>
    /// 완주 보상: 골드, 팀 뱃지
    /// </summary>
    private void finishTrack(CarObject carObject)
    {
        // Runs from the car object's goal-in callback; gold comes from the car, and the team badge
        // only when the track's value is positive, with its effect shown 0.3 later than the gold
        // effect.
        Track track = TrackManager.Instance.selectTrack;
        int gold = carObject.Car.GetTrackFinishGold();
        Wealth.Instance.AddGold(gold);
        UI_Singleton<FinishEffectManager>.Instance.Show(WealthType.Gold, 0, gold, 0, carObject.cacheTransform.position, 0f);
        if (0 < track.TeamBadgeValue)
        {
            Wealth.Instance.AddTeamBadge(track.Data.TeamID, track.TeamBadgeValue);
            UI_Singleton<FinishEffectManager>.Instance.Show(WealthType.TeamBadge, track.Data.TeamID, track.TeamBadgeValue, 0, carObject.cacheTransform.position, 0.3f);
        }
        QuestManager.Instance.AddQuestValue(QuestType.TrackFinish, 1, track.Data.id);
        QuestManager.Instance.AddQuestValue(QuestType.TrackFinishCar, 1, carObject.Car.Data.id);
    }

    #region # 차 빼기

    /// <summary>
    /// 차 빼기
    /// </summary>
    /// <param name="car"></param>
    public CarObject OutCar(Car car)
    {
        // Matches by Car reference and acts on the first hit only; if the car isn't on the track,
        // nothing changes and null is returned.
        for (int i = 0; i < m_carObjects.Count; ++i)
        {
            if (m_carObjects[i].Car == car)
            {
                m_carObjects[i].Hide();
                m_playCarCount--;

                updateTrackSlotCount();

                CheckTeamBuff();
                UpdateTrackGoldPerSec();

                if (car.Data.Type == GarageType.Rare)
                {
                    PlayRareCarCount--;
                }

                // Keeps stored play keys in step so restartCarObjects won't replay a car that was
                // taken out.
                StorageManager.Instance.RemovePlayCar(car.UniqueKey);

                return m_carObjects[i];
            }
        }

        return null;
    }

    #endregion

    #region # CarObject 관련 함수

    /// <summary>
    /// Reuses the first object in Cache status and creates one only when none is free.
    /// </summary>
    private CarObject getCacheCarObject()
    {
        for (int i = 0; i < m_carObjects.Count; i++)
        {
            if (m_carObjects[i].Status == global::CommonStatus.Cache)
            {
                return m_carObjects[i];
            }
        }
        return createCarObject();
    }

    /// <summary>
    /// carObject 만들기
    /// </summary>
    /// <returns>The car object.</returns>
    private CarObject createCarObject()
    {
        // Returns null when the prefab or parent is unassigned, which PlayCar treats as nothing to
        // play.
        if (m_carPrefabObject && m_carParent)
        {
            return Util.CreateObject<CarObject>(m_carParent, m_carPrefabObject, m_carObjects);
        }
        return null;
    }

    #endregion

    /// <summary>
    /// 보유 캐릭터에 팀버프 적용 체크
    /// </summary>
    public void CheckTeamBuff()
    {
        // Counts playing cars per character and per team; only Play-status objects contribute.
        Dictionary<int, int> teamCount = new Dictionary<int, int>();
        Dictionary<int, int> characterCount = new Dictionary<int, int>();

        for (int i = 0; i < m_carObjects.Count; i++)
        {
            if (m_carObjects[i].Status == global::CommonStatus.Play)
            {
                int characterID = m_carObjects[i].Car.Data.CharacterID;
                if (characterCount.ContainsKey(characterID))
                {
                    characterCount[characterID]++;
                }
                else
                {
                    characterCount.Add(characterID, 1);
                }

                int teamID = m_carObjects[i].Car.Data.TeamID;
                if (teamCount.ContainsKey(teamID))
                {
                    teamCount[teamID]++;
                }
                else
                {
                    teamCount.Add(teamID, 1);
                }
            }
        }

        Dictionary<int, bool> validTeams = new Dictionary<int, bool>();
        // A team qualifies when at least TEAMBUFF_ACTIVE_CAR_COUNT of its listed characters are
        // playing; characters are counted once each, so two cars of one character add 1 to
        // matchCount.
        for (int i = 0; i < TeamTable.Datas.Count; i++)
        {
            TeamData teamData = TeamTable.Datas[i];

            int matchCount = 0;

            for (int j = 0; j < teamData.TeamCharacterIDs.Length; j++)
            {
                if (characterCount.ContainsKey(teamData.TeamCharacterIDs[j]))
                {
                    matchCount++;
                }
            }

            if (Config.TEAMBUFF_ACTIVE_CAR_COUNT <= matchCount)
            {
                validTeams.Add(teamData.id, true);
            }
        }

        // Active buff IDs are captured before Clear so newly activated buffs can be detected
        // afterwards.
        List<TeamBuff> oldTeamBuffs = TeamBuffManager.Instance.GetActiveTeamBuffs();
        List<int> oldTeamBuffIDs = new List<int>();
        for (int i = 0; i < oldTeamBuffs.Count; i++)
        {
            if (oldTeamBuffs[i].IsActive)
            {
                oldTeamBuffIDs.Add(oldTeamBuffs[i].ID);
            }
        }
  
        TeamBuffManager.Instance.Clear();

        foreach (KeyValuePair<int, bool> team in validTeams)
        {
            // A qualifying team gets a buff only if some playing car has that TeamID, and the buff
            // level input is that team's car count.
            if (teamCount.ContainsKey(team.Key))
            {
                TeamBuffManager.Instance.ProcessingData(team.Key, teamCount[team.Key]);
            }
        }

        // Every playing car's team is in teamCount, so each one gets its team's current count.
        for (int i = 0; i < m_carObjects.Count; ++i)
        {
            if (m_carObjects[i].Status == global::CommonStatus.Play)
            {
                if (teamCount.ContainsKey(m_carObjects[i].Car.Data.TeamID))
                {
                    m_carObjects[i].Car.EqualsTeamCarCount = teamCount[m_carObjects[i].Car.Data.TeamID];
                }
            }
        }

        List<TeamBuff> newTeamBuffs = TeamBuffManager.Instance.GetActiveTeamBuffs();
        // The effect and the quest progress fire only for buffs that were not active before this
        // call.
        for (int i = 0; i < newTeamBuffs.Count; i++)
        {
            if (newTeamBuffs[i].IsActive)
            {
                if (!oldTeamBuffIDs.Contains(newTeamBuffs[i].ID))
                {
                    UI_Singleton<TeamBuffEffectManager>.Instance.Show(newTeamBuffs[i].ID);

                    QuestManager.Instance.AddQuestValue(QuestType.PlayTeamBuff, 1, newTeamBuffs[i].ID);
                }
            }
        }
        
        // Broadcasts so buff UI refreshes after every recomputation, even when nothing changed.
        UIRoot.Broadcast("OnChangeBuffUI");
    }
}
