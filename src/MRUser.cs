/*
 * Holds the local player profile and restores it from PlayerPrefs. That profile covers level and
 * experience, the end times of the timed boosts, garage slot counts, quit time for offline
 * rewards, best gold per second and daily popup stamps. LoadStaticDatas must run first, since
 * LoadDatas and several loaders read the tables it fills, such as TeamTable for garage slots. Each
 * timed boost is a single end DateTime compared with DateTime.Now and saved as its ToString text,
 * then parsed back with TryParse. Leaderboard reporting goes through the native game-services
 * plugin and ends by invoking one stored callback.
 */
using VoxelBusters.NativePlugins;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MRUser : DH_Singleton<MRUser>
{
    static public Scene Scene = Scene.None;

    static public bool isEnterGame = false;

    static public void LoadStaticDatas()
    {
        UI_Singleton<QuestUI>.Instance.Init();

        LangPack.LoadLocalTable("Langs");

        // Tables are loaded only once; a non-empty CarTable is taken as proof that all of them
        // already are.
        if (0 >= CarTable.Datas.Count)
        {
            CarTable _CarTable = new CarTable();
            _CarTable.loadDatas();

            CharacterTable _CharacterTable = new CharacterTable();
            _CharacterTable.loadDatas();

            TeamTable _TeamTable = new TeamTable();
            _TeamTable.loadDatas();

            PlayerLevelTable _PlayerLevelTable = new PlayerLevelTable();
            _PlayerLevelTable.loadDatas();

            ConfigTable _ConfigTable = new ConfigTable();
            _ConfigTable.loadDatas();

            CarBoxTable _CarBoxTable = new CarBoxTable();
            _CarBoxTable.loadDatas();

            RewardPoolTable _RewardPoolTable = new RewardPoolTable();
            _RewardPoolTable.loadDatas();

            TrackTable _TrackTable = new TrackTable();
            _TrackTable.loadDatas();

            EnchantTable _EnchantTable = new EnchantTable();
            _EnchantTable.loadDatas();

            BuffTable _BuffTable = new BuffTable();
            _BuffTable.loadDatas();

            QuestTable _QuestTable = new QuestTable();
            _QuestTable.loadDatas();

            AchievementTable _AchievementTable = new AchievementTable();
            _AchievementTable.loadDatas();

            SkillTable _SkillTable = new SkillTable();
            _SkillTable.loadDatas();

            CasterTable _CasterTable = new CasterTable();
            _CasterTable.loadDatas();

            ShopTable _ShopTable = new ShopTable();
            _ShopTable.loadDatas();

            ItemTable _ItemTable = new ItemTable();
            _ItemTable.loadDatas();

            AdvertisementTable _AdvertisementTable = new AdvertisementTable();
            _AdvertisementTable.loadDatas();

            FaqTable _FaqTable = new FaqTable();
            _FaqTable.loadDatas();

            BaseTrackTable _BaseTrackTable = new BaseTrackTable();
            _BaseTrackTable.loadDatas();

            TimeAttackLeagueTable _TimeAttackLeagueTable = new TimeAttackLeagueTable();
            _TimeAttackLeagueTable.loadDatas();

            CarStatTable _CarStatTable = new CarStatTable();
            _CarStatTable.loadDatas();

            PvpRankingRewardTable _PvpRankingRewardTable = new PvpRankingRewardTable();
            _PvpRankingRewardTable.loadDatas();

            PvpNpcTable _PvpNpcTable = new PvpNpcTable();
            _PvpNpcTable.loadDatas();

            CountryTable _CountryTable = new CountryTable();
            _CountryTable.loadDatas();
        }
    }

    /// <summary>
    /// Order matters. Player info is read before the analytics step at the end uses Level. Quests
    /// load before QuestUI refreshes. Achievements and storage load before the badge refresh.
    /// </summary>
    public void LoadDatas()
    {
        LoadGarageSlot();
        LoadPlayerInfo();
        LoadSpeedUpTime();
        LoadDoubleGoldBuffTime();
        LoadQuickMergeTime();
        LoadSponsorTime();
        LoadQuitTime();
        LoadHighGoldPerSec();
        LoadEffectEnabled();

        LoadBannerTimes();

        MRUtil.loadUniqueKey();
        DH_Singleton<RecordManager>.Instance.LoadDatas();
        DH_Singleton<QuestManager>.Instance.LoadQuests();

        UI_Singleton<QuestUI>.Instance.Refresh();

        DH_Singleton<AchievementManager>.Instance.loadAchievements();

        Wealth.Instance.LoadLocalDatas();

        DH_Singleton<CharacterManager>.Instance.LoadCharacterData();

        DH_Singleton<StorageManager>.Instance.LoadStorageDatas();
        DH_Singleton<StorageManager>.Instance.LoadPlayCarData();

        DH_Singleton<TeamBuffManager>.Instance.LoadTeamBuffDatas();

        DH_Singleton<CarManager>.Instance.LoadCarData();

        DH_Singleton<CarBoxManager>.Instance.LoadDatas();

        DH_Singleton<TrackManager>.Instance.LoadDatas();

        DH_Singleton<BuffManager>.Instance.LoadBuffDatas();

        UI_Singleton<GameUI>.Instance.Init();

        UI_Singleton<GarageUI>.Instance.Init();

        UI_Singleton<BuffThumbnailUI>.Instance.Init();

        DH_Singleton<AttendanceManager>.Instance.LoadData();
        DH_Singleton<AdvertisementStorageManager>.Instance.LoadDatas();
        DH_Singleton<DestoryTimeStorageManager>.Instance.LoadDatas();
        DH_Singleton<ShopStorageManager>.Instance.LoadDatas();
        UI_Singleton<BadgeManager>.Instance.Refresh();

        DH_Singleton<TimeAttackLeagueManager>.Instance.LoadTimeAttackData();
        DH_Singleton<TimeAttackLeagueManager>.Instance.LoadLastEnterTime();

        DH_Singleton<AnalyticsManager>.Instance.LoadAnalyticsData();

        if (DH_Singleton<AnalyticsManager>.Instance.isValid("login_player_level") == true)
            DH_Singleton<AnalyticsManager>.Instance.Set(AnalyticsDateType.Daily, "login_player_level", string.Format("login_player_level_{0}", Level));
    }

    public bool EffectEnabled
    {
        get { return m_effectEnabled; }
        set
        {
            m_effectEnabled = value;
            PlayerPrefs.SetInt(Config.SAVE_EFFECT_ENABLED_KEY, value == true ? 1 : 0);
        }
    }
    bool m_effectEnabled = false;

    public void LoadEffectEnabled()
    {
        // A missing key reads as 1, so effects start on for a new player even though the field
        // starts false.
        m_effectEnabled = 1 == PlayerPrefs.GetInt(Config.SAVE_EFFECT_ENABLED_KEY, 1);
    }

    public string Nickname
    {
        get { return m_nickname; }
    }

    public void SetNickname(string s)
    {
        m_nickname = s;
    }
    string m_nickname;

    public int Level
    {
        get; protected set;
    }

    public int Exp
    {
        get; protected set;
    }

    public event Action<int> OnChangeExp;

    private PlayerLevelData m_playerLevelData;

    /// <summary>
    /// Caches the row for the next level (Level + 1), whose Exp is the threshold to reach it. It
    /// reloads only when Level has moved past the cached id.
    /// </summary>
    public PlayerLevelData PlayerLevelData
    {
        get
        {
            if (m_playerLevelData == null || m_playerLevelData.id != (Level + 1))
            {
                m_playerLevelData = PlayerLevelTable.GetData(Level + 1);
            }
            return m_playerLevelData;
        }
    }

    public void AddExp(int v)
    {
        Exp += v;
        // At most one level is gained per call, because this is an if, not a loop. With Level 3,
        // Exp 80, a next-level Exp of 100 and AddExp(50), Exp becomes 130, then drops to 30 at
        // Level 4, and the extra stays toward level 5.
        if (PlayerLevelData && PlayerLevelData.Exp <= Exp)
        {
            Wealth.Instance.AddGold(PlayerLevelData.RewardGold);
            if (0 < PlayerLevelData.RewardCash)
            {
                Wealth.Instance.AddDiamond(PlayerLevelData.RewardCash);
            }
            Exp -= PlayerLevelData.Exp;
            Level++;

            // After Level++, the row for the level just reached supplies its reward pool chest.
            // Its gold and cash were already taken from the same row under the pre-increment
            // lookup.
            PlayerLevelData playerLevelData = PlayerLevelTable.GetData(DH_Singleton<MRUser>.Instance.Level);

            if (playerLevelData)
            {
                // 레벨업 보상 보물상자 지급
                RewardPoolData rewardPoolData = RewardPoolTable.GetData(playerLevelData.RewardPoolID);
                MRUtil.ReceiveRewardPool(rewardPoolData, 1, 0);
            }
            PopupUI popup = PopupUI.ShowPopup(PopupType.PlayerLevelUPPopup, null, null, null, true);
            // The quick-merge guide appears only after the level-up popup closes, and only on the
            // exact level that opens that button.
            popup.onDestoryCallback = () =>
            {
                if (ConfigTable.QuickMergeButtonOpenLevel == Level)
                {
                    PopupUI.ShowPopup(PopupType.QuickMergeGuidePopup, null, null, null, true);
                }
            };

            UI_Singleton<GameUI>.Instance.Refresh();

            //레벨업
            DH_Singleton<QuestManager>.Instance.AddQuestValue(QuestType.PlayerLevelUp, 1, 0);
        }

        // Listeners get the remaining experience after any level-up, and both values are saved
        // after that.
        if (OnChangeExp != null)
        {
            OnChangeExp(Exp);
        }

        SavePlayerInfo();
    }

    public void SavePlayerInfo()
    {
        PlayerPrefs.SetInt(Config.SAVE_PLAYER_LEVEL_KEY, Level);
        PlayerPrefs.SetInt(Config.SAVE_PLAYER_EXP_KEY, Exp);
    }

    public void LoadPlayerInfo()
    {
        Level = PlayerPrefs.GetInt(Config.SAVE_PLAYER_LEVEL_KEY, 0);
        Exp = PlayerPrefs.GetInt(Config.SAVE_PLAYER_EXP_KEY, 0);
    }

    public DateTime SpeedUpEndTime
    {
        get { return m_speedUpEndTime; }
    }

    public bool isSpeedUp()
    {
        return DateTime.Now < m_speedUpEndTime;
    }

    public bool validSpeedUp()
    {
        if (DateTime.Now <= m_speedUpEndTime)
        {
            // Counts the remaining speed-up stacks by rounding up. With 250 seconds left and a
            // SPEED_UP_SEC of 120, that is ceil(2.08) = 3, and the call is refused once this
            // reaches MAX_SPEED_UP_COUNT.
            int speedupCount = Mathf.CeilToInt((float)(m_speedUpEndTime - DateTime.Now).TotalSeconds / Config.SPEED_UP_SEC);
            if (speedupCount >= Config.MAX_SPEED_UP_COUNT)
                return false;
        }

        return true;
    }

    public void SetSpeedUpTime(double sec)
    {
        // Replaces any remaining time instead of extending it.
        m_speedUpEndTime = DateTime.Now.AddSeconds(sec);
        UIRoot.Broadcast("OnChangeSpeedUp");
        SaveSpeedUpTime();
        UI_Singleton<GameLayer>.Instance.UpdateTrackGoldPerSec();
    }

    /// <summary>
    /// An expired buff starts over from now. An active one is extended from its end time unless the
    /// stack count is already at the cap. A refusal returns false without broadcasting or saving.
    /// </summary>
    public bool AddSpeedUpTime(int sec)
    {
        // 날짜 얻기
        if (DateTime.Now >= m_speedUpEndTime)
            m_speedUpEndTime = DateTime.Now.AddSeconds(sec);
        else
        {
            int speedupCount = Mathf.CeilToInt((float)(m_speedUpEndTime - DateTime.Now).TotalSeconds / Config.SPEED_UP_SEC);
            if (speedupCount >= Config.MAX_SPEED_UP_COUNT)
                return false;
            m_speedUpEndTime = m_speedUpEndTime.AddSeconds(sec);
        }

        UIRoot.Broadcast("OnChangeSpeedUp");
        SaveSpeedUpTime();
        UI_Singleton<GameLayer>.Instance.UpdateTrackGoldPerSec();
        return true;
    }

    public void LoadSpeedUpTime()
    {
        // Requires more than one character of stored text. When TryParse fails it writes
        // DateTime.MinValue, so the boost reads as inactive.
        if (PlayerPrefs.HasKey(Config.SAVE_SPEED_UP_KEY) && 1 < PlayerPrefs.GetString(Config.SAVE_SPEED_UP_KEY).Length)
        {
            DateTime.TryParse(PlayerPrefs.GetString(Config.SAVE_SPEED_UP_KEY), out m_speedUpEndTime);
        }
        else
        {
            m_speedUpEndTime = DateTime.MinValue;
        }
    }

    public void SaveSpeedUpTime()
    {
        // 저장
        PlayerPrefs.SetString(Config.SAVE_SPEED_UP_KEY, m_speedUpEndTime.ToString());
    }

    public DateTime DoubleGoldBuffEndTime
    {
        get { return m_doubleGoldBuffEndTime; }
    }

    public bool isDoubleGoldBuff()
    {
        return DateTime.Now < m_doubleGoldBuffEndTime;
    }

    public void SetDoubleGoldBuffTime(double sec)
    {
        m_doubleGoldBuffEndTime = DateTime.Now.AddSeconds(sec);
        UIRoot.Broadcast("OnChangeDoubleGoldBuff");
        SaveDoubleGoldBuffTime();
        //update
        UI_Singleton<GameLayer>.Instance.UpdateTrackGoldPerSec();
    }

    /// <summary>
    /// Unlike speed-up, this extension has no stack cap.
    /// </summary>
    public void AddDoubleGoldBuffTime(int sec)
    {
        // 날짜 얻기
        if (DateTime.Now > m_doubleGoldBuffEndTime) m_doubleGoldBuffEndTime = DateTime.Now.AddSeconds(sec);
        else m_doubleGoldBuffEndTime = m_doubleGoldBuffEndTime.AddSeconds(sec);
        UIRoot.Broadcast("OnChangeDoubleGoldBuff");
        SaveDoubleGoldBuffTime();
        //update 
        UI_Singleton<GameLayer>.Instance.UpdateTrackGoldPerSec();
    }

    public void LoadDoubleGoldBuffTime()
    {
        if (PlayerPrefs.HasKey(Config.SAVE_DOUBLE_GOLD_BUFF_KEY) && 1 < PlayerPrefs.GetString(Config.SAVE_DOUBLE_GOLD_BUFF_KEY).Length)
        {
            DateTime.TryParse(PlayerPrefs.GetString(Config.SAVE_DOUBLE_GOLD_BUFF_KEY), out m_doubleGoldBuffEndTime);
        }
        else
        {
            m_doubleGoldBuffEndTime = DateTime.MinValue;
        }
    }

    public void SaveDoubleGoldBuffTime()
    {
        PlayerPrefs.SetString(Config.SAVE_DOUBLE_GOLD_BUFF_KEY, m_doubleGoldBuffEndTime.ToString());
    }

    public DateTime QuickMergeEndTime
    {
        get { return m_quickMergeEndTime; }
    }

    public bool isQuickMerge()
    {
        return DateTime.Now < m_quickMergeEndTime;
    }

    public void SetQuickMergeTime(double sec)
    {
        m_quickMergeEndTime = DateTime.Now.AddSeconds(sec);
        SaveQuickMergeTime();
    }


    public void AddQuickMergeTime(int sec)
    {
        // Sets a fresh duration from now rather than adding to the time left.
        m_quickMergeEndTime = DateTime.Now.AddSeconds(sec);
        SaveQuickMergeTime();
    }

    public bool PurchaseQuickMergeTime()
    {
        // The first-use analytics event is logged once, guarded by its own PlayerPrefs flag.
        if (Config.IsFirebaseEnabled && PlayerPrefs.GetInt(Config.SAVE_USE_FIRST_QUICK_MERGE_KEY, 0) == 0)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent("quick_marge", "percent", 1.0);
            PlayerPrefs.SetInt(Config.SAVE_USE_FIRST_QUICK_MERGE_KEY, 1);
        }

        // An active quick merge keeps its end time unchanged. The method saves and returns true
        // either way.
        if (DateTime.Now > m_quickMergeEndTime)
            m_quickMergeEndTime = DateTime.Now.AddSeconds(Config.DEFAULT_QUICK_MERGE_SEC);

        SaveQuickMergeTime();

        return true;
    }

    public void LoadQuickMergeTime()
    {
        if (PlayerPrefs.HasKey(Config.SAVE_QUICK_MERGE_KEY))
        {
            DateTime.TryParse(PlayerPrefs.GetString(Config.SAVE_QUICK_MERGE_KEY), out m_quickMergeEndTime);
        }
        else
        {
            m_quickMergeEndTime = DateTime.MinValue;
        }
    }

    public void SaveQuickMergeTime()
    {
        PlayerPrefs.SetString(Config.SAVE_QUICK_MERGE_KEY, m_quickMergeEndTime.ToString());
    }

    private DateTime m_speedUpEndTime = DateTime.MinValue;
    private DateTime m_doubleGoldBuffEndTime = DateTime.MinValue;
    private DateTime m_quickMergeEndTime = DateTime.MinValue;
    private DateTime m_lastSponsorGainRewardTime = DateTime.MinValue;

    public DateTime LastSponsorGainRewardTime
    {
        get { return m_lastSponsorGainRewardTime; }
    }

    /// <summary>
    /// The never-set default of DateTime.MinValue gives a huge distance, so a new player qualifies.
    /// After that, strictly more than CONST_SPONSOR_INTERVAL_SEC must pass since SaveSponsorTime
    /// stamped the time.
    /// </summary>
    public bool ValidSponsor()
    {
        TimeSpan distance = DateTime.Now - m_lastSponsorGainRewardTime;

        if (Config.CONST_SPONSOR_INTERVAL_SEC < distance.TotalSeconds)
            return true;

        return false;
    }

    public void LoadSponsorTime()
    {
        if (PlayerPrefs.HasKey(Config.SAVE_SPONSOR_LAST_GAIN_REWARD_TIME_KEY))
        {
            DateTime.TryParse(PlayerPrefs.GetString(Config.SAVE_SPONSOR_LAST_GAIN_REWARD_TIME_KEY), out m_lastSponsorGainRewardTime);
        }
    }

    public void SaveSponsorTime()
    {
        m_lastSponsorGainRewardTime = DateTime.Now;
        PlayerPrefs.SetString(Config.SAVE_SPONSOR_LAST_GAIN_REWARD_TIME_KEY, m_lastSponsorGainRewardTime.ToString());
    }

    public int GarageNormalSlotCount { get; protected set; }
    public Dictionary<int, int> GarageRareSlotCounts = new Dictionary<int, int>();

    /// <summary>
    /// Normal garages share one count. Rare garages are counted per team id, and an unknown team
    /// gives 0.
    /// </summary>
    public int GetGarageSlotCount(GarageType type, int teamID)
    {
        if (type == GarageType.Normal)
            return GarageNormalSlotCount;
        else if (GarageRareSlotCounts.ContainsKey(teamID))
            return GarageRareSlotCounts[teamID];

        return 0;
    }
    // 차고 칸 구매
    public void AddGarageSlot(GarageType type, int teamID, bool isFree = true)
    {
        // Each garage kind stops at MAX_GARAGE_SLOT_COUNT, and rare slots only grow for teams
        // already in the dictionary. The save and the paid quest/achievement counts still run when
        // nothing changed. The quest receives the garage type as its target id.
        if (type == GarageType.Normal && GarageNormalSlotCount < Config.MAX_GARAGE_SLOT_COUNT)
            GarageNormalSlotCount += 1;
        else if (type == GarageType.Rare && GarageRareSlotCounts.ContainsKey(teamID) && GarageRareSlotCounts[teamID] < Config.MAX_GARAGE_SLOT_COUNT)
            GarageRareSlotCounts[teamID] += 1;

        SaveGarageSlot();

        if (!isFree)
        {
            DH_Singleton<QuestManager>.Instance.AddQuestValue(QuestType.GarageSlotPurchase, 1, (int)type);
            DH_Singleton<AchievementManager>.Instance.AddAchievementValue(AchievementType.GarageSlotPurchase, 1, 0);
        }
    }




    // 차고 칸 로드
    public void LoadGarageSlot()
    {
        // A new player gets 5 normal slots.
        GarageNormalSlotCount = PlayerPrefs.GetInt(Config.SAVE_GARAGE_NORMAL_SLOT_KEY, 5);
        GarageRareSlotCounts.Clear();

        if (PlayerPrefs.HasKey(Config.SAVE_GARAGE_RARE_SLOT_KEY))
        {
            string rawData = PlayerPrefs.GetString(Config.SAVE_GARAGE_RARE_SLOT_KEY, string.Empty);
            // MiniJSON returns object keys as strings and whole numbers as long, which is why the
            // key is parsed and the value is cast through long.
            Dictionary<string, object> data = MiniJSON.Json.Deserialize(rawData) as Dictionary<string, object>;

            foreach (KeyValuePair<string, object> pair in data)
                GarageRareSlotCounts.Add(int.Parse(pair.Key), (int)((long)pair.Value));
        }
        // 팀 전체 만큼
        if (GarageRareSlotCounts.Count != TeamTable.Datas.Count)
        {
            for (int i = 0; i < TeamTable.Datas.Count; ++i)
            {
                if (!GarageRareSlotCounts.ContainsKey(TeamTable.Datas[i].id))
                    GarageRareSlotCounts.Add(TeamTable.Datas[i].id, 3);
            }
            // 신규 팀 추가 이벤트 시, 희귀 차고 기본 3개 추가하기
            SaveGarageSlot();
        }

    }

    // 차고 칸 저장
    public void SaveGarageSlot()
    {
        PlayerPrefs.SetInt(Config.SAVE_GARAGE_NORMAL_SLOT_KEY, GarageNormalSlotCount);
        // The dictionary is written as a JSON object with its integer keys as text, matching the
        // parse in LoadGarageSlot.
        string serializeData = MiniJSON.Json.Serialize(GarageRareSlotCounts);
        PlayerPrefs.SetString(Config.SAVE_GARAGE_RARE_SLOT_KEY, serializeData);
    }

    public DateTime QuitTime { get { return m_quitTime; } }

    private DateTime m_quitTime = DateTime.MinValue;

    public void LoadQuitTime()
    {
        if (PlayerPrefs.HasKey(Config.SAVE_QUIT_TIME_KEY))
        {
            DateTime.TryParse(PlayerPrefs.GetString(Config.SAVE_QUIT_TIME_KEY), out m_quitTime);
        }
    }

    public void SaveQuitTime()
    {
        m_quitTime = DateTime.Now;
        PlayerPrefs.SetString(Config.SAVE_QUIT_TIME_KEY, m_quitTime.ToString());
    }

    /// <summary>
    /// If no quit time was ever saved, this measures from DateTime.MinValue and is very large.
    /// </summary>
    public TimeSpan GetQuitTimeDistance()
    {
        return DateTime.Now - m_quitTime;
    }

    public bool ValidOfflineReward()
    {
        TimeSpan timeSpan = GetQuitTimeDistance();
        return Config.CONST_MIN_OFFLINE_REWARD_MIN < timeSpan.TotalMinutes;
    }

    /// <summary>
    /// Pays only when the OfflineRewardRateUp buff exists, and only then resets the quit time.
    /// Otherwise it returns 0 and the absence keeps accruing. Time is capped at
    /// CONST_MAX_OFFLINE_REWARD_HOUR hours. For 7200 seconds, a best rate of 0.5 (raised to 1) and
    /// a buff value of 1.5, the reward is 10800 gold.
    /// </summary>
    public int OnOfflineReward()
    {
        int gold = 0;
        Buff buff = DH_Singleton<BuffManager>.Instance.GetBuff(SkillType.OfflineRewardRateUp);
        if (buff)
        {
            TimeSpan timeSpan = GetQuitTimeDistance();
            int tmpSec = 0;
            if (Config.CONST_MAX_OFFLINE_REWARD_HOUR < timeSpan.TotalHours)
                tmpSec = Config.CONST_MAX_OFFLINE_REWARD_HOUR * 60 * 60;
            else
                tmpSec = (int)timeSpan.TotalSeconds;

            gold = (int)(tmpSec * Mathf.Max(1, HighGoldPerSec) * buff.Value);
            Wealth.Instance.AddGold(gold);
            SaveQuitTime();
        }

        return gold;
    }

    public float HighGoldPerSec { get; protected set; }

    public void LoadHighGoldPerSec()
    {
        HighGoldPerSec = PlayerPrefs.GetFloat(Config.SAVE_GAIN_GOLD_PER_SEC, 0);
    }

    /// <summary>
    /// Halves the rate once for each active double-gold or speed-up boost, so 400 with both active
    /// is stored as 100. The first call ever writes unconditionally and sets a flag. Later calls
    /// only store a higher value. The property is then reloaded from storage.
    /// </summary>
    public void SaveHighGoldPerSec(float v)
    {
        if (DH_Singleton<MRUser>.Instance.isDoubleGoldBuff() == true)
            v *= 0.5f;

        if (DH_Singleton<MRUser>.Instance.isSpeedUp() == true)
            v *= 0.5f;

        if (PlayerPrefs.GetInt(Config.SAVE_MODIFY_HIGH_GOLD_PER_KEY, 0) == 0)
        {
            // 최초 갱신
            PlayerPrefs.SetFloat(Config.SAVE_GAIN_GOLD_PER_SEC, v);
            PlayerPrefs.SetInt(Config.SAVE_MODIFY_HIGH_GOLD_PER_KEY, 1);
        }
        else if (HighGoldPerSec < v)
        {
            PlayerPrefs.SetFloat(Config.SAVE_GAIN_GOLD_PER_SEC, v);
        }
        LoadHighGoldPerSec();
    }
    /// <summary>
    /// Only the latest call's callback is kept in the shared field. Each path hides the progress
    /// indicator before reporting. Reporting happens right away if the user is signed in, after a
    /// successful sign-in otherwise, and false is reported when services or sign-in are
    /// unavailable.
    /// </summary>
    public void ReportLeaderBoard(string leaderboardID, int score, Action<bool> finishCallback)
    {
        m_reportLeaderBoardFinishCallback = finishCallback;
        CommonIndicatorManager.Show();
        if (NPBinding.GameServices.IsAvailable())
        {
            if (NPBinding.GameServices.LocalUser.IsAuthenticated)
            {
                reportScore(leaderboardID, score);
            }
            else
            {
                //  Authetication has not been done yet, try authenticating local user, this is to identify user under which the score will be reported
                NPBinding.GameServices.LocalUser.Authenticate((bool _success, string _error) =>
                {
                    if (_success)
                    {
                        Debug.Log("Sign-In Successfully");
                        Debug.Log("Local User Details : " + NPBinding.GameServices.LocalUser);
                        //  Authentication successful
                        //  Report score now
                        reportScore(leaderboardID, score);
                    }
                    else
                    {
                        Debug.Log("Sign-In Failed with error " + _error);
                        CommonIndicatorManager.Hide(1);
                        if (m_reportLeaderBoardFinishCallback != null)
                            m_reportLeaderBoardFinishCallback(false);
                    }

                    NPBinding.GameServices.LocalUser.Authenticate(null);
                });

            }
        }
        else
        {
            CommonIndicatorManager.Hide(1);
            if (m_reportLeaderBoardFinishCallback != null)
                m_reportLeaderBoardFinishCallback(false);
        }

    }

    private void reportScore(string leaderboardID, int score)
    {
        //  Report score to leaderboard
        NPBinding.GameServices.ReportScoreWithGlobalID(leaderboardID, score, (bool _success, string _error) =>
        {
            if (_success)
            {
                Debug.Log(string.Format("Request to report score to leaderboard with GID= {0} finished successfully.", Config.LEADERBOARD_ID));
                //  Score successfully reported
                //  Now show the leadeboard
                NPBinding.GameServices.ShowLeaderboardUIWithGlobalID(leaderboardID, eLeaderboardTimeScope.TODAY, (string _errorShow) =>
                {
                    Debug.Log("Leaderboard view dismissed.");
                });
            }
            else
            {
                Debug.Log(string.Format("Request to report score to leaderboard with GID= {0} failed.", Config.LEADERBOARD_ID));
            }

            CommonIndicatorManager.Hide(1);
            if (m_reportLeaderBoardFinishCallback != null)
                m_reportLeaderBoardFinishCallback(_success);
        });
    }

    Action<bool> m_reportLeaderBoardFinishCallback = null;

    // 배너 알림 팝업
    public static string OPEN_CROSS_BANNER_TIME_KEY = "OPEN_CROSS_BANNER_TIME_KEY";
    public static string OPEN_SERVICE_END_TIME_KEY = "OPEN_SERVICE_END_TIME_KEY";
    public void LoadBannerTimes()
    {
        // A missing key returns empty text, which fails to parse and leaves DateTime.MinValue, so
        // both popups are allowed.
        DateTime.TryParse(PlayerPrefs.GetString(OPEN_CROSS_BANNER_TIME_KEY), out m_crossBannerTime);
        DateTime.TryParse(PlayerPrefs.GetString(OPEN_SERVICE_END_TIME_KEY), out m_serviceEndPopupTime);
    }

    // 하루에 한번만 크로스 이미지 배너 팝업 표시 가능
    public bool ValidShowCrossBannerPopup()
    {
        // Compares only calendar dates, so one showing is allowed per local day regardless of the
        // hour.
        DateTime tmpDate = m_crossBannerTime.Date;
        return false == tmpDate.Equals(DateTime.Now.Date);
    }
    private DateTime m_crossBannerTime = DateTime.MinValue;

    public void ShowCrossBannerPopup()
    {
        if (ValidShowCrossBannerPopup())
        {
            // The time is stamped and saved before the popup opens. The popup's confirm action
            // opens CROSS_URL.
            m_crossBannerTime = DateTime.Now;
            PlayerPrefs.SetString(OPEN_CROSS_BANNER_TIME_KEY, m_crossBannerTime.ToString());

            PopupUI.ShowPopup(PopupType.CrossBannerPopup,
                null,
                () =>
                {
                    Application.OpenURL(Config.CROSS_URL);
                },
                    null, true);
        }
    }

    // 하루에 한번만 서비스 종료 이미지 팝업 표시 가능
    public bool ValidShowServiceEndPopup()
    {
        DateTime tmpDate = m_serviceEndPopupTime.Date;
        return false == tmpDate.Equals(DateTime.Now.Date);
    }
    private DateTime m_serviceEndPopupTime = DateTime.MinValue;
    public void ShowServiceEndPopup()
    {
        if (ValidShowServiceEndPopup())
        {
            // The day is marked as used before the geo-IP lookup. A failed lookup still uses up
            // that day's check, and only a successful one passes the country text to CountryTable.
            m_serviceEndPopupTime = DateTime.Now;
            PlayerPrefs.SetString(OPEN_SERVICE_END_TIME_KEY, m_serviceEndPopupTime.ToString());

            MRWWW.instance.GetGeoIP((bool success, string text) =>
            {
                if (success)
                {
                    CountryTable.CheckServiceEndCountry(text);
                }
            });
        }
    }

}
