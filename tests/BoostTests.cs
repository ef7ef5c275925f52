using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Boosts and free rewards (jobs B1-B8): speed-up, sponsor gift, drone bonus, offline reward, attendance, quests, achievements, car guide.
public class BoostTests : GameTest
{
    /// <summary>
    /// Popup types from bottom to top of the stack; the "p =&gt; p" filter uses Unity's bool
    /// conversion, so destroyed popups left in the stack are skipped.
    /// </summary>
    static PopupType[] Open => PopupUI.popupStack.Where(p => p).Select(p => p.popupType).ToArray();

    /// <summary>
    /// The topmost open popup of type T; Last throws if none is open, which fails the test.
    /// </summary>
    static T Popup<T>() where T : PopupUI => PopupUI.popupStack.OfType<T>().Last();

    /// <summary>
    /// Throws if no rewarded video has been shown yet.
    /// </summary>
    static string LastAdUnit => AdNetwork.RewardedVideo.Shown.Last();

    /// <summary>
    /// Measured against the wall clock, so asserts allow a few seconds of slack; negative once the
    /// end time has passed.
    /// </summary>
    static double SecondsLeft(DateTime end) => (end - DateTime.Now).TotalSeconds;

    static bool Badge(Func<BadgeManager, GameObject> badge) => badge(BadgeManager.Instance).activeSelf;

    static Achievement AchievementOf(AchievementType type) => AchievementManager.Instance.Datas.First(a => a.Data.Type == type);

    static void Tap(string line, float seconds = 0f)
    {
        Player.Command("tap " + line);
        // Lets the game run for the given seconds so popup animations and ad callbacks finish
        // before the next assert.
        if (seconds > 0f) Frames.Run(seconds);
    }

    [Fact]
    public void B1_SpeedUpIsBoughtWithAnAdOrWithDiamonds()
    {
        EnterGame(diamonds: 20);
        Tap("GameUI.onClickSpeedUP", 1f);
        Assert.Equal(new[] { PopupType.SpeedUpPopup }, Open);

        Tap("SpeedUpPopup.onClickAD", 1.2f);
        Assert.Equal(AdvertisementTable.GetData(2).UnitID, LastAdUnit);
        // The ad's period starts now, so the remaining time lies within 5 s below SPEED_UP_SEC.
        Assert.InRange(SecondsLeft(MRUser.Instance.SpeedUpEndTime), Config.SPEED_UP_SEC - 5, Config.SPEED_UP_SEC);
        Assert.Equal(1, RecordManager.Instance.Get(RecordType.WatchAD));

        Tap("SpeedUpPopup.onClickCash");
        Assert.Equal(20 - Config.SPEED_UP_CASH_PRICE, Wealth.Instance.Diamond);
        // The diamond purchase extends the running period instead of restarting it, giving about 2
        // × SPEED_UP_SEC left.
        Assert.InRange(SecondsLeft(MRUser.Instance.SpeedUpEndTime), 2 * Config.SPEED_UP_SEC - 5, 2 * Config.SPEED_UP_SEC);
        Assert.Equal(MRUser.Instance.SpeedUpEndTime.ToString(), PlayerPrefs.GetString(Config.SAVE_SPEED_UP_KEY));
        // Both the ad and the diamond purchase count towards this achievement.
        Assert.Equal(2, AchievementOf(AchievementType.SpeedUpPurchase).value);
        Assert.NotEqual("SPEEDX2", GameUI.Instance.m_speedTimeUI.m_timerLabel.text);
    }

    [Fact]
    public void B2_TheSponsorGivesACarAfterAnAdAndWaitsItsInterval()
    {
        EnterGame();
        Tap("GameUI.onClickSponsor", 1f);
        Tap("SponsorPopup.onClickAd", 1.2f);

        Assert.Equal(AdvertisementTable.GetData(4).UnitID, LastAdUnit);
        Assert.Equal(new[] { PopupType.SponsorPopup, PopupType.RewardPopup }, Open);
        Car car = GarageUI.Instance.GetCarSlot(GarageType.Normal, 0, 1).car;
        Assert.Contains(car.Data.id, ConfigTable.SponsorLowDropCarIds);
        // The sponsor's car is saved in the normal garage's slot 1.
        Assert.Contains("\"ID\":" + car.Data.id + ",\"SlotIndex\":1", PlayerPrefs.GetString(Config.SAVE_CAR_KEY));
        Assert.False(MRUser.Instance.ValidSponsor());
        Assert.True(PlayerPrefs.HasKey(Config.SAVE_SPONSOR_LAST_GAIN_REWARD_TIME_KEY));

        Tap("RewardPopup.onClick", 2.5f);
        Assert.Empty(Open);
        Assert.NotEqual("FREE", GameUI.Instance.m_sponsorTimerUI.m_timerLabel.text);
    }

    [Fact]
    public void B3_TheDroneComesByAndAnAdDoublesGoldForTheDrawnTime()
    {
        EnterGame();
        DecorationObject drone = DecorationManager.Instance.m_droneObject;
        Assert.False(drone.gameObject.activeSelf);
        // The drone shows only after CONST_DRONE_INTERVAL_SEC; the extra second covers frame
        // timing.
        Frames.Run(Config.CONST_DRONE_INTERVAL_SEC + 1f);
        Assert.True(drone.gameObject.activeSelf);

        Tap("DecorationObject.onClick", 1f);
        // The label starts with the drawn seconds followed by a space.
        int sec = int.Parse(Popup<DronePopup>().m_secLabel.text.Split(' ')[0]);
        Assert.Contains(sec, ConfigTable.DroneGoldBuffTimes);
        Tap("DronePopup.onClickAd", 2.5f);

        Assert.Equal(AdvertisementTable.GetData(1).UnitID, LastAdUnit);
        Assert.InRange(SecondsLeft(MRUser.Instance.DoubleGoldBuffEndTime), sec - 5, sec);
        Assert.Equal(MRUser.Instance.DoubleGoldBuffEndTime.ToString(), PlayerPrefs.GetString(Config.SAVE_DOUBLE_GOLD_BUFF_KEY));
        Assert.Empty(Open);
        Assert.False(drone.gameObject.activeSelf);
        Assert.Equal(1, AchievementOf(AchievementType.DroneTouch).value);
    }

    [Fact]
    public void B4_TheOfflineRewardIsPaidOnEntryAndDoubledByAnAd()
    {
        // Quitting an hour ago gives 3600 s × 0.1 = 360 gold on entry.
        PlayerPrefs.SetString(Config.SAVE_QUIT_TIME_KEY, DateTime.Now.AddHours(-1).ToString());
        EnterGame(gold: 5000);

        Assert.Equal(new[] { PopupType.OfflineRewardPopup }, Open);
        Assert.Equal(5360, Wealth.Instance.Gold);
        Assert.Equal("360", Popup<OfflineRewardPopup>().m_rewardLabel.text);
        Assert.InRange(MRUser.Instance.GetQuitTimeDistance().TotalSeconds, 0, 5);

        Tap("OfflineRewardPopup.onClickAD", 2.5f);
        Assert.Equal(AdvertisementTable.GetData(5).UnitID, LastAdUnit);
        // The ad pays the 360 again: 5360 + 360 = 5720, and the sum is saved at once.
        Assert.Equal(5720, Wealth.Instance.Gold);
        Assert.Equal("5720", PlayerPrefs.GetString(Config.SAVE_GOLD_KEY));
        Assert.Empty(Open);
    }

    [Fact]
    public void B5_TheDaysAttendanceRewardIsTakenOnceADay()
    {
        EnterGame(gold: 5000);
        // Set after entering, so restarting the scene below sees yesterday's attendance and opens
        // the popup.
        PlayerPrefs.SetString(Config.SAVE_ATTENDANCE_KEY, DateTime.Now.AddDays(-1).ToString());
        Player.Start("Game");
        Frames.Run(1f);
        Assert.Equal(new[] { PopupType.AttendancePopup }, Open);
        Assert.True(Badge(b => b.m_attendanceBadgeObject));

        Tap("AttendanceCell#0.onClick", 1f);
        // The first day's cell pays 1000 gold: 5000 + 1000.
        Assert.Equal(6000, Wealth.Instance.Gold);
        Assert.Equal(new[] { PopupType.AttendancePopup, PopupType.RewardPopup }, Open);
        Assert.Equal(1, PlayerPrefs.GetInt(Config.SAVE_ATTENDANCE_INDEX_KEY));
        Assert.False(AttendanceManager.Instance.Valid);
        Assert.False(Badge(b => b.m_attendanceBadgeObject));

        Tap("RewardPopup.onClick", 1.2f);
        Tap("AttendancePopup.OnClickCancel", 1.2f);
        Tap("GameUI.onClickAttendance", 1f);
        // After the day's reward every cell's button is hidden and the taken cell is covered.
        Assert.All(Popup<AttendancePopup>().m_cells, c => Assert.False(c.m_buttonObject.activeSelf));
        Assert.True(Popup<AttendancePopup>().m_cells[0].m_coverObject.activeSelf);
    }

    [Fact]
    public void B6_ACompletedQuestPaysItsRewardAndTheNextQuestFollows()
    {
        EnterGame(gold: 5000);
        Tap("QuestUI.onClick");
        Assert.Empty(Open);
        // Buying three cars completes the first quest.
        for (int i = 0; i < 3; i++) Tap("GameUI.onClickBuyCar");
        Assert.True(QuestManager.Instance.isComplete);
        long gold = Wealth.Instance.Gold;

        Tap("QuestUI.onClick", 1f);
        Assert.Equal(gold + 500, Wealth.Instance.Gold);
        Assert.Equal(new[] { PopupType.RewardPopup }, Open);
        Assert.Equal(2, QuestManager.Instance.CurrentQuestData.id);
        Assert.Equal("{\"QuestCurrentValue\":0,\"QuestCurrentID\":2}", PlayerPrefs.GetString(Config.SAVE_QUEST_KEY));
    }

    [Fact]
    public void B7_ACompletedAchievementPaysDiamondsAndItsBadgeGoes()
    {
        EnterGame();
        Tap("GameUI.onClickSpeedUP", 1f);
        // Three ads complete the first level of SpeedUpPurchase.
        for (int i = 0; i < 3; i++) Tap("SpeedUpPopup.onClickAD", 1.2f);
        Assert.Equal(Achievement.Status.Complete, AchievementOf(AchievementType.SpeedUpPurchase).status);
        Assert.True(Badge(b => b.m_achievementBadgeObject));
        Tap("SpeedUpPopup.OnClickCancel", 1.2f);

        Tap("GameUI.onClickAchievement", 1f);
        Tap("AchievementCell#0.onClick", 1f);
        Assert.Equal(10, Wealth.Instance.Diamond);
        Assert.Equal(new[] { PopupType.AchievementPopup, PopupType.RewardPopup }, Open);
        Achievement speedster = AchievementOf(AchievementType.SpeedUpPurchase);
        Assert.Equal(Achievement.Status.Progress, speedster.status);
        // The next level's goal is 9, and the saved Value of 3 carries over.
        Assert.Equal(9, speedster.GetGoal());
        Assert.Contains("{\"ID\":9,\"Value\":3,\"Level\":1,\"RewardCount\":1,\"TotalIncrease\":3,\"Status\":\"Progress\"}", PlayerPrefs.GetString(Config.SAVE_ACHIEVEMENTS_KEY));
        Assert.False(Badge(b => b.m_achievementBadgeObject));
    }

    [Fact]
    public void B8_ACollectedCarPaysItsGuideRewardOnce()
    {
        EnterGame();
        Assert.True(Badge(b => b.m_carGuideBadgeObject));
        Tap("GameUI.onClickCarGuide", 1f);
        Tap("CarGuideLayer.onClickReward");

        Assert.Equal(CarTable.GetData(1).CollectRewardDia, Wealth.Instance.Diamond);
        Assert.True(RecordManager.Instance.GetCollectCar(1).IsGainReward);
        Assert.Contains("{\"ID\":1,\"Value\":1,\"OnReward\":1}", PlayerPrefs.GetString(Config.SAVE_RECORD_CAR_COLLECT_KEY));
        Assert.True(Popup<CarGuidePopup>().m_layers[0].m_rewardCompleteCoverObject.activeSelf);
        Assert.False(Badge(b => b.m_carGuideBadgeObject));
    }

    [Fact]
    public void TimedBoostsRefuseBeforeTheirTime()
    {
        // the speed-up stacks to MAX_SPEED_UP_COUNT periods; the next ad adds nothing
        EnterGame(diamonds: 0);
        Tap("GameUI.onClickSpeedUP", 1f);
        for (int i = 0; i < Config.MAX_SPEED_UP_COUNT; i++) Tap("SpeedUpPopup.onClickAD", 1.2f);
        DateTime full = MRUser.Instance.SpeedUpEndTime;
        // Each tap runs 1.2 s, so the 15 s slack covers the time spent on all the taps.
        Assert.InRange(SecondsLeft(full), Config.MAX_SPEED_UP_COUNT * Config.SPEED_UP_SEC - 15, Config.MAX_SPEED_UP_COUNT * Config.SPEED_UP_SEC);
        Assert.False(MRUser.Instance.validSpeedUp());
        // Once the maximum is stacked the ad button is disabled and the tap is refused.
        Assert.EndsWith("is disabled", Refused("tap SpeedUpPopup.onClickAD"));
        Frames.Run(1.2f);
        Assert.Equal(full, MRUser.Instance.SpeedUpEndTime);
        Assert.Equal(Config.MAX_SPEED_UP_COUNT, RecordManager.Instance.Get(RecordType.WatchAD));

        // too few diamonds: the shop is offered and nothing is bought
        Tap("SpeedUpPopup.OnClickCancel", 1.2f);
        Frames.Run(Config.CONST_DRONE_INTERVAL_SEC);
        Tap("DecorationObject.onClick", 1f);
        // With 0 diamonds, paying opens the shop offer and no buff starts.
        Tap("DronePopup.onClickPay", 1f);
        Assert.Equal(new[] { PopupType.DronePopup, PopupType.ShopInducePopup }, Open);
        Assert.False(MRUser.Instance.isDoubleGoldBuff());

        // the sponsor waits CONST_SPONSOR_INTERVAL_SEC after its last gift
        PlayerPrefs.SetString(Config.SAVE_SPONSOR_LAST_GAIN_REWARD_TIME_KEY, DateTime.Now.AddSeconds(10 - Config.CONST_SPONSOR_INTERVAL_SEC).ToString());
        EnterGame();
        Tap("GameUI.onClickSponsor", 1f);
        Assert.Empty(Open);
        Assert.NotEqual("FREE", GameUI.Instance.m_sponsorTimerUI.m_timerLabel.text);
    }

    [Fact]
    public void OfflineRewardNeedsFiveMinutesAwayAndStopsAtTwelveHours()
    {
        // One minute short of the minimum time away: no popup and no gold.
        PlayerPrefs.SetString(Config.SAVE_QUIT_TIME_KEY, DateTime.Now.AddMinutes(1 - Config.CONST_MIN_OFFLINE_REWARD_MIN).ToString());
        EnterGame(gold: 5000);
        Assert.Empty(Open);
        Assert.Equal(5000, Wealth.Instance.Gold);

        PlayerPrefs.SetString(Config.SAVE_QUIT_TIME_KEY, DateTime.Now.AddHours(-20).ToString());
        EnterGame(gold: 5000);
        Assert.Equal(new[] { PopupType.OfflineRewardPopup }, Open);
        // Twenty hours away are capped at CONST_MAX_OFFLINE_REWARD_HOUR hours, at 0.1 gold per
        // second.
        Assert.Equal(5000 + (int)(Config.CONST_MAX_OFFLINE_REWARD_HOUR * 3600 * 0.1f), Wealth.Instance.Gold);
    }

    [Fact]
    public void QuestSkipAfterAnAdPassesOnlyQuestsThatAllowIt()
    {
        // Quest 5 allows a skip; the ad pass moves to quest 6, and quest 6 to quest 7.
        PlayerPrefs.SetString(Config.SAVE_QUEST_KEY, "{\"QuestCurrentValue\":0,\"QuestCurrentID\":5}");
        EnterGame();
        Assert.True(QuestUI.Instance.m_passObject.activeSelf);
        Tap("QuestUI.onClickPass", 1f);
        Assert.Equal(new[] { PopupType.QuestPassPopup }, Open);
        Tap("PopupUI.OnClickOK", 2.5f);
        Assert.Equal(AdvertisementTable.GetData(9).UnitID, LastAdUnit);
        Assert.Equal(6, QuestManager.Instance.CurrentQuestData.id);
        Assert.Contains("\"QuestCurrentID\":6", PlayerPrefs.GetString(Config.SAVE_QUEST_KEY));

        Tap("QuestUI.onClickPass", 1f);
        Tap("PopupUI.OnClickOK", 2.5f);
        Assert.Equal(7, QuestManager.Instance.CurrentQuestData.id);
        Assert.False(QuestUI.Instance.m_passObject.activeSelf);
        // Quest 7 allows no skip, and neither a pass nor a reward called directly moves it on.
        QuestManager.Instance.OnPass();
        QuestManager.Instance.OnReward();
        Assert.Equal(7, QuestManager.Instance.CurrentQuestData.id);
        Assert.Empty(Open);
    }

    [Fact]
    public void AllAchievementRewardsPayEveryLevelReachedAndOnlyCompletedOnes()
    {
        // ID 9 with Value 12 has reached two levels (goals 3 and 9) and ID 6 one; ID 1 is still in
        // progress and pays nothing.
        PlayerPrefs.SetString(Config.SAVE_ACHIEVEMENTS_KEY, "[{\"ID\":9,\"Value\":12,\"Level\":0,\"Status\":\"Complete\"},{\"ID\":6,\"Value\":3,\"Level\":0,\"Status\":\"Complete\"},{\"ID\":1,\"Value\":9,\"Level\":0,\"Status\":\"Progress\"}]");
        EnterGame(diamonds: 0);
        Assert.Equal(16, AchievementManager.Instance.Datas.Count);
        Tap("GameUI.onClickAchievement", 1f);
        // CarFusion has nothing to claim.
        Assert.False(AchievementOf(AchievementType.CarFusion).onReward());

        Tap("AchievementPopup.onClickOnAllReward", 1f);
        // One reward per level reached, three levels in all, giving 30 diamonds.
        Assert.Equal(30, Wealth.Instance.Diamond);
        Assert.Equal(2, AchievementOf(AchievementType.SpeedUpPurchase).level);
        Assert.Equal(1, AchievementOf(AchievementType.DroneTouch).level);
        Assert.False(AchievementManager.Instance.IsRewardAchievement());
        Assert.Equal("30", Popup<RewardPopup>().m_valueLabel.text);
        Assert.Contains("{\"ID\":9,\"Value\":12,\"Level\":2,\"RewardCount\":2,\"TotalIncrease\":9,\"Status\":\"Progress\"}", PlayerPrefs.GetString(Config.SAVE_ACHIEVEMENTS_KEY));
    }

    [Fact]
    public void CarGuideRefusesASecondRewardAndCarsNotCollected()
    {
        EnterGame();
        Tap("GameUI.onClickCarGuide", 1f);
        Tap("CarGuideLayer.onClickReward");
        // The guide reward for a car can be taken only once.
        Assert.EndsWith("is disabled", Refused("tap CarGuideLayer.onClickReward"));
        // The second car in the guide has not been collected, so its reward stays disabled.
        Tap("CarGuideInventoryCell#1.onClick");
        Assert.EndsWith("is disabled", Refused("tap CarGuideLayer.onClickReward"));
        Assert.Equal(CarTable.GetData(1).CollectRewardDia, Wealth.Instance.Diamond);

        // the rare tab: a cell per rare car shown, the first selected, nothing collected
        CarGuidePopup popup = Popup<CarGuidePopup>();
        // Tab 1 is the rare tab; the frame lets the layers switch.
        popup.m_menu.Select(1);
        Frames.Run(0.1f);
        Assert.False(popup.m_layers[0].gameObject.activeSelf);
        Assert.Equal(CarTable.GetDataWithGarageType(GarageType.Rare, true).Select(c => c.id), popup.m_layers[1].m_cells.Select(c => c.CarData.id));
        Assert.EndsWith("is disabled", Refused("tap CarGuideLayer.onClickReward"));
        Assert.Equal(CarTable.GetData(1).CollectRewardDia, Wealth.Instance.Diamond);
    }
}
