/*
 * Checks the settings popup, the information screens, timed and on-quit jobs and the development
 * cheat screen, mostly offline against game state and stored preferences. Each test enters the
 * game through the shared GameTest helpers, opens a popup by a tap command and then calls popup
 * handlers directly or taps more commands while running frames. The native plugin binding is reset
 * per test, so recorded notifications, reported scores and sign-in state start empty. The helpers
 * read the popup stack, labels and found components, so assertions see the same state as the
 * player would.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using VoxelBusters.NativePlugins;
using Xunit;

// Settings (H), information screens (I), automatic jobs (J3-J7) and the cheat screen (K).
public class SettingsInfoTests : GameTest
{
    public SettingsInfoTests()
    {
        // Clears what the native binding recorded in earlier tests, such as scheduled
        // notifications, reported scores and shown leaderboards.
        NPBinding.Reset();
    }

    /// <summary>
    /// Taps the command, waits half a second for the popup to open, then finds it; FindObjectOfType
    /// returns null if none opened.
    /// </summary>
    static T Open<T>(string tap) where T : PopupUI
    {
        Player.Command("tap " + tap);
        Frames.Run(0.5f);
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>
    /// Closes through the popup's OK handler and runs 1.2 s of frames so the close finishes and any
    /// popup it chains has opened.
    /// </summary>
    static void Close(PopupUI popup)
    {
        popup.OnClickOK();
        Frames.Run(1.2f);
    }

    static PopupType[] Popups()
    {
        // The Where filter uses Unity's object truthiness to skip popups already destroyed but
        // still on the stack.
        return PopupUI.popupStack.Where(p => p).Select(p => p.popupType).ToArray();
    }

    static string Label(Component root, string path)
    {
        // The path is relative to root; a missing child makes Find return null and the next call
        // throw.
        return root.transform.Find(path).GetComponent<UILabel>().text;
    }

    [Fact]
    public void H1_SwitchesTurnOffAndStayOffAfterARestart()
    {
        EnterGame();
        SettingPopup popup = Open<SettingPopup>("GameUI.onClickSetting");
        // Only the change in the cancel count is checked, since earlier code may already have
        // cancelled.
        int cancels = NPBinding.NotificationService.CancelAllCount;
        foreach (ToggleSwitch toggle in new[] { popup.m_bgmToggle, popup.m_soundToggle, popup.m_pushToggle, popup.m_effectToggle })
            toggle.onClick();

        Assert.False(PlayerPrefsManager.IsOnMusic());
        Assert.False(PlayerPrefsManager.IsOnSFX());
        Assert.False(PlayerPrefsManager.IsOnServerPush());
        // Turning push off cancels all scheduled notifications exactly once.
        Assert.Equal(cancels + 1, NPBinding.NotificationService.CancelAllCount);
        Assert.Equal(0, PlayerPrefs.GetInt(Config.SAVE_EFFECT_ENABLED_KEY, 1));

        // Re-entering the game reloads from the stored preferences, so every toggle must come back
        // off.
        EnterGame();
        popup = Open<SettingPopup>("GameUI.onClickSetting");
        Assert.False(MRUser.Instance.EffectEnabled);
        Assert.All(new[] { popup.m_bgmToggle, popup.m_soundToggle, popup.m_pushToggle, popup.m_effectToggle }, t => Assert.False(t.isOn));
        Assert.Equal("Music OFF", Label(popup, "Music/Off/Label"));
        Assert.False(popup.transform.Find("Music/On").gameObject.activeSelf);
    }

    [Fact]
    public void H2_ChangingTheLanguageRelabelsTheScreensAndIsKept()
    {
        EnterGame();
        SettingPopup popup = Open<SettingPopup>("GameUI.onClickSetting");
        Assert.Equal("Settings", Label(popup, "Title"));

        // Selecting Korean relabels the open popup and the quest line at once, without reopening.
        popup.m_langButtons.Select((int)LangPack.LangType.KOR);

        Assert.Equal("설정", Label(popup, "Title"));
        Assert.Equal("차 구매 (0/3)", QuestUI.Instance.m_descLabel.text);
        Assert.True(popup.transform.Find("Lang/KOR").gameObject.activeSelf);
        Assert.False(popup.transform.Find("Lang/ENG").gameObject.activeSelf);

        // The choice survives re-entering the game, so it is stored, not only applied.
        EnterGame();
        Assert.Equal("차 구매 (0/3)", QuestUI.Instance.m_descLabel.text);
        popup = Open<SettingPopup>("GameUI.onClickSetting");
        Assert.Equal("설정", Label(popup, "Title"));

        popup.m_langButtons.Select((int)LangPack.LangType.ESP);
        Assert.Equal("Ajustes", Label(popup, "Title"));
        // In Spanish the popup title is translated while these table entries keep their English
        // text.
        Assert.Equal(new[] { "How do I play?", "Go-Kart", "Blaze", "Straight Boost" },
            new[] { FaqTable.GetData(1).name, CarTable.GetData(1).name, CharacterTable.GetData(1).name, SkillTable.GetData(1).name });
        Assert.StartsWith("Buy cars", FaqTable.GetData(1).descript);
    }

    [Fact]
    public void H3_RankingReportsTheMergeCountAndShowsTheBoardOnlyWhenGameServicesAreThere()
    {
        EnterGame();
        // Seven merges are recorded so the score reported to the leaderboard is known.
        RecordManager.Instance.Add(RecordType.FusionCar, 7);
        SettingPopup popup = Open<SettingPopup>("GameUI.onClickSetting");

        NPBinding.GameServices.Available = false;
        // With game services unavailable the ranking button reports nothing and shows no loading
        // indicator.
        popup.onClickRanking();
        Assert.Empty(NPBinding.GameServices.ReportedScores);
        Assert.False(CommonIndicatorManager.IsShowIndicator);

        NPBinding.GameServices.Available = true;
        NPBinding.GameServices.LocalUser.IsAuthenticated = false;
        // An unauthenticated user is signed in first, then the merge count of 7 is reported and
        // the board is shown.
        popup.onClickRanking();
        Assert.Equal(new[] { new System.Collections.Generic.KeyValuePair<string, long>(Config.LEADERBOARD_ID, 7) }, NPBinding.GameServices.ReportedScores);
        Assert.Equal(new[] { Config.LEADERBOARD_ID }, NPBinding.GameServices.ShownLeaderboards);
        Assert.True(NPBinding.GameServices.LocalUser.IsAuthenticated);
    }

    [Fact]
    public void H6_CopyUserIdSignsInPutsTheIdOnTheClipboardAndToasts()
    {
        EnterGame();
        SettingPopup popup = Open<SettingPopup>("GameUI.onClickSetting");
        // The clipboard is emptied first so the next assertion proves the copy, not a leftover
        // value.
        UniClipboard.SetText(string.Empty);
        NPBinding.GameServices.LocalUser.IsAuthenticated = false;

        // Copying signs the user in first, then puts the id on the clipboard, toasts and shows the
        // id on the popup.
        popup.onClickCopyUserID();

        Assert.True(NPBinding.GameServices.LocalUser.IsAuthenticated);
        Assert.Equal("local-player-0001", UniClipboard.GetText());
        Assert.Equal("Copied.", AlertManager.Instance.m_label.text);
        Assert.Contains("local-player-0001", popup.m_userIDLabel.text);
    }

    [Fact]
    public void H7_ReviewContactCreditAndIntroLinks()
    {
        EnterGame();
        SettingPopup popup = Open<SettingPopup>("GameUI.onClickSetting");
        popup.onClickReview();
        popup.onClickContact();
        // Review and contact each open one link, in that order.
        Assert.Equal(new[] { "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID", "mailto:support@studio.example" }, Application.OpenedURLs);

        popup.onClickCredit();
        Frames.Run(0.5f);
        // The credit popup opens on top of the settings popup rather than replacing it.
        Assert.Equal(new[] { PopupType.SettingPopup, PopupType.CreditPopup }, Popups());
        Assert.Contains("CreditPopup(Clone)/Desc: Made by the design", Player.Command("show"));

        // Switching to the Intro scene clears the whole popup stack.
        popup.onClickIntro();
        Frames.Run(0.5f);
        Assert.Equal("Intro", SceneManager.ActiveSceneName);
        Assert.Empty(Popups());
    }

    [Fact]
    public void I1_FaqListOpensTheAnswerOfTheTappedQuestion()
    {
        EnterGame();
        Open<FaqPopup>("GameUI.onClickFaq");
        // Cells are put in creation order and the first is dropped; the rest must match the FAQ
        // table entry for entry.
        FaqCell[] cells = UnityEngine.Object.FindObjectsOfType<FaqCell>().OrderBy(c => c.GetInstanceID()).Skip(1).ToArray();
        Assert.Equal(FaqTable.Datas.Select(d => d.name), cells.Select(c => c.m_nameLabel.text));

        // The second question is the team-buff one, whose answer shows the buff picture; the first
        // question's answer does not.
        cells[1].onClick();
        Frames.Run(0.5f);
        FaqDetailPopup detail = UnityEngine.Object.FindObjectOfType<FaqDetailPopup>();
        Assert.Equal("Team buff", detail.m_titleLabel.text);
        Assert.StartsWith("Put two or more racers", detail.m_textLabel.text);
        Assert.True(detail.m_buffObject.activeSelf);
        Close(detail);

        cells[0].onClick();
        Frames.Run(0.5f);
        Assert.False(UnityEngine.Object.FindObjectOfType<FaqDetailPopup>().m_buffObject.activeSelf);
    }

    [Fact]
    public void I2_HelpSlidesTurnAndTheCloseButtonShows()
    {
        EnterGame();
        HelpPopup help = Open<HelpPopup>("GameUI.onClickHelp");
        Assert.True(help.m_closeButtonObject.activeSelf);

        Player.Command("tap SliderScrollView.onClickRight");
        Assert.False(help.m_layers[0].activeSelf);
        Assert.True(help.m_layers[1].activeSelf);

        Close(help);
        Assert.Empty(Popups());
    }

    [Fact]
    public void I3_PlayerInfoShowsLevelExpAndRecords()
    {
        // Level 3 with 7 exp; the exp label's maximum comes from the level 4 row, the level to be
        // reached.
        PlayerPrefs.SetInt(Config.SAVE_PLAYER_LEVEL_KEY, 3);
        PlayerPrefs.SetInt(Config.SAVE_PLAYER_EXP_KEY, 7);
        EnterGame();
        RecordManager.Instance.Add(RecordType.FusionCar, 12);

        PlayerInfoPopup info = Open<PlayerInfoPopup>("GameUI.onClickPlayerInfo");

        // The numbers are wrapped in colour markup tags that the label renders.
        Assert.Equal("LEVEL  [0ffffc]3[-]", info.m_levelLabel.text);
        Assert.Equal("[0ffffc]7[-]/" + PlayerLevelTable.GetData(4).Exp, info.m_expLabel.text);
        Assert.Equal("12", info.m_carFusionLabel.text);
    }

    [Fact]
    public void I4_NoticeOpensTheServiceEndNotice()
    {
        EnterGame();
        Player.Command("tap GameUI.onClickNotice");
        Assert.Equal(new[] { PopupType.GameServiceEndNoticePopup }, Popups());
        Assert.Contains("GameServiceEndNoticePopup(Clone)/Desc: The game's service in your region ends soon.", Player.Command("show"));
    }

    [Fact]
    public void I5_CharacterCardTypesItsTextAndLeadsToTheCarAndUnlockCards()
    {
        EnterGame();
        CharacterData racer = CharacterTable.Datas[0];
        // The card types its texts in over time: at 0.1 s the text layer is still hidden, after 6
        // s it is complete.
        PopupUI.ShowPopup(PopupType.CharacterInfoPopup, new CharacterInfoPopupData(racer), null, null, true);
        Frames.Run(0.1f);
        CharacterInfoPopup card = UnityEngine.Object.FindObjectOfType<CharacterInfoPopup>();
        Assert.False(card.m_layerObject.activeSelf);

        Frames.Run(6f);
        Assert.True(card.m_layerObject.activeSelf);
        Assert.Equal(racer.name_eng, card.m_nameEngTypewriter.m_label.text);
        Assert.Equal("INFO", card.m_infoTypewriter.m_label.text);
        Assert.Equal(racer.descript, card.m_descTypewriter_1.m_label.text);
        Assert.Equal(LangPack.Get(racer.SubDesc), card.m_descTypewriter_2.m_label.text);

        // The car button opens the info card of the racer's own car.
        card.onClickCar();
        Frames.Run(0.5f);
        CarData car = CarTable.GetData(racer.CarID);
        Assert.Equal(car.name_eng, UnityEngine.Object.FindObjectOfType<CarInfoPopup>().m_carInfoUI.m_nameEngLabel.text);

        PopupUI.HideAllPopup();
        Frames.Run(0.1f);
        // Shown with the second flag set, closing this car card leads to the unlock card naming
        // the racer.
        PopupUI.ShowPopup(PopupType.CarInfoPopup, new CarInfoPopupData(new Car(car, 0), true));
        Frames.Run(0.5f);
        Close(UnityEngine.Object.FindObjectOfType<CarInfoPopup>());
        UnlockCarInfoPopup unlock = UnityEngine.Object.FindObjectOfType<UnlockCarInfoPopup>();
        Assert.Equal(string.Format(LangPack.Get("UnlockCharacterDesc"), racer.name), unlock.m_characterLabel.text);
        Assert.False(unlock.m_trackResistanceContentObject.activeSelf);
        unlock.onClickTrackResistance();
        Assert.True(unlock.m_trackResistanceContentObject.activeSelf);

        // Closing the unlock card prompts for a review and marks the prompt as shown.
        Close(unlock);
        Assert.Equal(PopupType.ReviewPopup, Popups().Last());
        Assert.Equal(1, PlayerPrefs.GetInt(Config.INDUCE_REVIEW_POPUP_KEY));
    }

    [Fact]
    public void I6_DropDownMenuShowsLocksUntilTimeAttackAndPvpOpen()
    {
        EnterGame();
        GameUI ui = GameUI.Instance;
        // The drop-down menu starts closed, and while locked both mode buttons show their locks.
        Assert.False(ui.m_dropDownMenuCenterObject.activeSelf);

        Player.Command("tap GameUI.onClickDropDown");
        Assert.True(ui.m_dropDownMenuCenterObject.activeSelf);
        Assert.True(ui.m_timeAttackButtonLockObject.activeSelf);
        Assert.True(ui.m_pvpButtonLockObject.activeSelf);

        // Time attack is unlocked only in preferences; tapping Faq closes the menu and reopening
        // it redraws the locks, freeing only time attack.
        PlayerPrefs.SetInt(Config.SAVE_TIME_ATTACK_OPEN_KEY, 1);
        Player.Command("tap GameUI.onClickFaq");
        Assert.False(ui.m_dropDownMenuCenterObject.activeSelf);
        Player.Command("tap GameUI.onClickDropDown");
        Assert.False(ui.m_timeAttackButtonLockObject.activeSelf);
        Assert.True(ui.m_pvpButtonLockObject.activeSelf);
    }

    [Fact]
    public void J3_CrossBannerShowsOnceADayAndItsOkOpensTheStore()
    {
        EnterGame();
        // The banner is not shown on the first entry.
        Assert.Empty(Popups());

        // A last-shown time of yesterday makes the banner due; showing it stores today's date.
        PlayerPrefs.SetString(MRUser.OPEN_CROSS_BANNER_TIME_KEY, DateTime.Now.AddDays(-1).ToString());
        Player.Start("Game");
        Frames.Run(1f);
        Assert.Equal(new[] { PopupType.CrossBannerPopup }, Popups());
        Assert.Equal(DateTime.Now.Date, DateTime.Parse(PlayerPrefs.GetString(MRUser.OPEN_CROSS_BANNER_TIME_KEY)).Date);

        Player.Command("tap PopupUI.OnClickOK");
        Frames.Run(1.2f);
        Assert.Equal(new[] { Config.CROSS_URL }, Application.OpenedURLs);
    }

    [Fact]
    public void J4_TimeAttackAndPvpAreAnnouncedOnceThreeRareCarsAndRacersAreCollected()
    {
        EnterGame();
        Assert.Empty(Popups());
        // Collecting the three rare cars and their racers meets the condition for both modes.
        foreach (int id in new[] { 11, 12, 13 })
        {
            RecordManager.Instance.CollectCar(id);
            CharacterManager.Instance.AddCharacter(CarTable.GetData(id).CharacterID);
        }

        PopupUI.ShowPopup(PopupType.CarInfoPopup, new CarInfoPopupData(CarTable.GetData(13), false));
        Frames.Run(0.5f);
        // Closing the car card is what checks the condition and opens both announcements in order.
        Close(UnityEngine.Object.FindObjectOfType<CarInfoPopup>());

        Assert.Equal(new[] { PopupType.TimeAttackOpenPopup, PopupType.PvpOpenPopup }, Popups());
        Assert.Equal(1, PlayerPrefs.GetInt(Config.SAVE_TIME_ATTACK_OPEN_KEY));
        Assert.Equal(1, PlayerPrefs.GetInt(Config.SAVE_PVP_OPEN_KEY));

        // The saved open flags keep the announcements from showing again on the next entry.
        EnterGame();
        Assert.Empty(Popups());
    }

    [Fact]
    public void J5_StandbyModeComesAfterAnHourWithoutATouch()
    {
        EnterGame();
        // Running past 3600 s with no input brings up standby mode.
        Frames.Run(3601f, 5f);
        Assert.Equal(new[] { PopupType.StandbyModePopup }, Popups());
        Assert.True(StandbyModeManager.Instance.IsStandbyMode);
        Close(PopupUI.popupStack[0]);
        Assert.False(StandbyModeManager.Instance.IsStandbyMode);

        // A touch resets the idle timer: two rounds of 2400 s each stay under an hour, and 1205 s
        // more makes 2400 + 1205 = 3605 s since the last touch, past the hour.
        foreach (int i in new[] { 0, 1 })
        {
            Input.SetMouseButton(0, true);
            Frames.Step();
            Input.SetMouseButton(0, false);
            Frames.Run(2400f, 5f);
        }
        Assert.Empty(Popups());
        Frames.Run(1205f, 5f);
        Assert.Equal(new[] { PopupType.StandbyModePopup }, Popups());
    }

    [Fact]
    public void J6_RemindersAreScheduledOnQuitWithinTheDayHoursAndOnlyWithPushOn()
    {
        // the device clock at 7 in the morning: both reminders (13 and 19 h) fall within 10-21 h; at 18 h neither does
        foreach (int hour in new[] { 7, 18 })
        {
            // Picks a whole-hour zone so the local clock reads the wanted hour: with UTC hour 3
            // and hour 7, (7 - 3 + 36) % 24 - 12 = 4, giving Etc/GMT-4, four hours ahead; the +36
            // keeps the modulo operand positive and the result within -12 to 11.
            int offset = (hour - DateTime.UtcNow.Hour + 36) % 24 - 12;
            // Etc/GMT zone names carry the inverse sign, so a positive offset is written with a
            // minus.
            Environment.SetEnvironmentVariable("TZ", offset == 0 ? "Etc/GMT" : "Etc/GMT" + (offset > 0 ? "-" : "+") + Math.Abs(offset));
            TimeZoneInfo.ClearCachedData();
            try
            {
                NPBinding.Reset();
                EnterGame();
                // Quitting is what schedules the reminders, so the list reflects only this quit.
                Frames.Quit();
                Assert.Equal(hour == 7 ? new[] { "Your gold has piled up!", "Your cars are waiting for you!" } : new string[0], NPBinding.NotificationService.Scheduled.Select(n => n.AlertBody));
                // Each scheduled reminder must fire within hours 11 to 20 of the local clock.
                Assert.All(NPBinding.NotificationService.Scheduled, n => Assert.InRange(n.FireDate.Hour, 11, 20));
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", null);
                TimeZoneInfo.ClearCachedData();
            }
        }

        // with push off the quit schedules nothing and leaves what was there
        PlayerPrefsManager.SetServerPush(false);
        NPBinding.NotificationService.ScheduleLocalNotification(new CrossPlatformNotification());
        Frames.Quit();
        Assert.Single(NPBinding.NotificationService.Scheduled);
    }

    [Fact]
    public void J7_CasterTeamBuffAndStatusEffectsShowOnlyWhenEffectsAreOn()
    {
        EnterGame();
        // A completed quest makes the caster show the text of caster row 2.
        CasterManager.Instance.Show(CasterTiriggerType.QuestComplete);
        TeamBuffEffectManager.Instance.Show(1);
        StatusEffectManger.Instance.ShowSpeedUpEffect();
        Assert.True(CasterManager.Instance.m_contentObject.activeSelf);
        Assert.Equal(CasterTable.GetData(2).descript, CasterManager.Instance.m_textLabel.text);
        Assert.Equal(CommonStatus.Play, TeamBuffEffectManager.Instance.status);
        Assert.True(StatusEffectManger.Instance.m_speedUpEffectSpine.gameObject.activeSelf);

        // After 2.5 s each effect has finished: the caster hides, the team buff returns to cache
        // and the speed-up effect is off.
        Frames.Run(2.5f);
        Assert.False(CasterManager.Instance.m_contentObject.activeSelf);
        Assert.Equal(CommonStatus.Cache, TeamBuffEffectManager.Instance.status);
        Assert.False(StatusEffectManger.Instance.m_speedUpEffectSpine.gameObject.activeSelf);

        // With effects off, the same three calls leave everything hidden and cached.
        MRUser.Instance.EffectEnabled = false;
        CasterManager.Instance.Show(CasterTiriggerType.QuestComplete);
        TeamBuffEffectManager.Instance.Show(1);
        StatusEffectManger.Instance.ShowSpeedUpEffect();
        Assert.False(CasterManager.Instance.m_contentObject.activeSelf);
        Assert.Equal(CommonStatus.Cache, TeamBuffEffectManager.Instance.status);
        Assert.False(StatusEffectManger.Instance.m_speedUpEffectSpine.gameObject.activeSelf);
    }

    [Fact]
    public void K_CheatScreenShowsInDevelopmentAndEachHandlerDoesWhatItsNameSays()
    {
        EnterGame();
        // Outside development the cheat button is hidden, the tap on it is refused and no popup
        // opens.
        Assert.False(GameUI.Instance.m_CheatButton.activeSelf);
        Assert.EndsWith("is hidden", Refused("tap GameUI.onClickCheat"));
        Frames.Run(0.5f);
        Assert.Empty(Popups());
        Config.DEVELOPMENT = true;
        try
        {
            // Enters with 1000 gold, 10 diamonds and 0 gems so the cheat additions can be checked
            // exactly.
            EnterGame(1000, 10, 0);
            Assert.True(GameUI.Instance.m_CheatButton.activeSelf);
            CheatPopup cheat = Open<CheatPopup>("GameUI.onClickCheat");

            // A character level of 1000 is rejected with Fail, leaving levels unchanged for the
            // later check at 5.
            cheat.m_input.value = "1000";
            cheat.onClickCharacterLevel();
            Assert.Equal("Fail", AlertManager.Instance.m_label.text);

            cheat.onClickAddGold();
            cheat.onClickAddCash();
            cheat.onClickGem();
            cheat.onClickAddTeamBadge();
            // Each add cheat adds a fixed amount: 99999999 gold, 9999999 diamonds, gems to 1000000
            // and 10000000 badges for each of teams 1 to 5.
            Assert.Equal(new long[] { 1000 + 99999999, 10 + 9999999, 1000000 }, new[] { Wealth.Instance.Gold, Wealth.Instance.Diamond, Wealth.Instance.Gem });
            Assert.All(Enumerable.Range(1, 5), team => Assert.Equal(10000000, Wealth.Instance.GetTeamBadge(team)));

            cheat.onClickAdd10StepCar();
            cheat.onClickDinosaur();
            cheat.onClickWeggis();
            // Counted before the rare box cheat, which must add exactly one box.
            int boxes = CarBoxManager.Instance.CarBoxs.Count;
            cheat.onClickRareBox();
            Assert.Contains(CarManager.Instance.GetCars(GarageType.Normal, 0), c => c.Data.id == 10);
            Assert.Contains(CarManager.Instance.GetCars(GarageType.Normal, 0), c => c.Data.id == 1000);
            Assert.NotNull(GameLayer.Instance.GetCarSprite(CarTable.GetData(1000).IngameSpriteName));
            Assert.Contains(CarManager.Instance.GetCars(CarTable.GetData(61).Type, CarTable.GetData(61).TeamID), c => c.Data.id == 61);
            Assert.Equal(boxes + 1, CarBoxManager.Instance.CarBoxs.Count);

            cheat.onClickAddRare();
            Assert.Equal(13, CharacterManager.Instance.GetCharacterCount());
            cheat.m_input.value = "5";
            // Setting level 5 also recomputes stats, so each racer's speed equals a freshly built
            // level 5 racer's.
            cheat.onClickCharacterLevel();
            Assert.All(CharacterManager.Instance.m_characters, c => Assert.Equal(5, c.EnchantLevel));
            Assert.All(CharacterManager.Instance.m_characters, c => Assert.Equal(new Character(c.Data, 5).Speed, c.Speed));
            Assert.Equal("Complete", AlertManager.Instance.m_label.text);

            cheat.onClickDoubleGoldBuff();
            Assert.True(MRUser.Instance.isDoubleGoldBuff());
            cheat.onClickUnlockGarageSlotNormal();
            cheat.onClickUnlockGarageSlotRare();
            Assert.True(MRUser.Instance.GetGarageSlotCount(GarageType.Normal, 0) >= Config.MAX_GARAGE_SLOT_COUNT);
            Assert.True(MRUser.Instance.GetGarageSlotCount(GarageType.Rare, 5) >= Config.MAX_GARAGE_SLOT_COUNT);

            cheat.ShowDrone();
            Assert.Equal(CommonStatus.Play, DecorationManager.Instance.m_droneObject.status);
            CasterManager.Instance.Hide();
            cheat.onClickCaster();
            Assert.Equal(CasterTable.GetData(1).descript, CasterManager.Instance.m_textLabel.text);

            cheat.onClickPush();
            CrossPlatformNotification push = NPBinding.NotificationService.Scheduled.Last();
            Assert.Equal(new[] { "title", "body" }, new[] { push.AndroidProperties.ContentTitle, push.AlertBody });
            // The test push is scheduled about nine seconds ahead; the 8 to 10 s range allows for
            // elapsed time.
            Assert.InRange((push.FireDate - DateTime.Now).TotalSeconds, 8, 10);

            cheat.onClickAllClearTimeAttack();
            Assert.Equal(16, TimeAttackLeagueManager.Instance.GetCompleteLastFloorID());

            int level = MRUser.Instance.Level;
            long diamonds = Wealth.Instance.Diamond;
            cheat.onClickLevelUP();
            cheat.onClickPvpRankingReward5();
            Frames.Run(0.5f);
            Assert.Equal(level + 1, MRUser.Instance.Level);
            Assert.Contains(PopupType.PlayerLevelUPPopup, Popups());
            Assert.Contains(PopupType.PvpRankingRewardPopup, Popups());
            // Diamonds rise by the next level's cash reward plus 100 from the rank 5 ranking
            // reward.
            Assert.Equal(diamonds + PlayerLevelTable.GetData(level + 1).RewardCash + 100, Wealth.Instance.Diamond);

            // Reset returns to a new save: 5000 gold, no diamonds or gems and only car 1 in the
            // normal garage.
            cheat.onClickReset();
            Frames.Run(1f);
            Assert.Equal(new long[] { 5000, 0, 0 }, new[] { Wealth.Instance.Gold, Wealth.Instance.Diamond, Wealth.Instance.Gem });
            Assert.Equal(new[] { 1 }, CarManager.Instance.GetCars(GarageType.Normal, 0).Select(c => c.Data.id));
        }
        finally
        {
            // Restored in finally so a failed assertion cannot leave development mode on for later
            // tests.
            Config.DEVELOPMENT = false;
        }
    }
}
