/*
 * Checks the upgrade popup's four tabs and the track popup. Each price is read from the drop in
 * Wealth, each effect from the managers and the saved PlayerPrefs JSON, and each shortfall from
 * the ShopInducePopup text. State is seeded through Own, Badges and direct PlayerPrefs writes
 * before EnterGame. OpenUpgrades picks a tab by index, and Top and Cell read the popup and the
 * cells on screen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs C1-C4 (UpgradePopup and its four tabs) and D1-D3 (TrackPopup), with their refusals and caps.
public class UpgradeTrackTests : GameTest
{
    static void Tap(string target) { Player.Command("tap " + target); }

    /// <summary>
    /// If another popup is on top, the cast throws InvalidCastException and fails the test.
    /// </summary>
    static T Top<T>() where T : PopupUI { return (T)PopupUI.popupStack.Last(); }

    static T Cell<T>(int index = 0) where T : Component
    {
        // Only active cells count, ordered by instance ID so that an index picks the same cell
        // each time. ElementAt throws if fewer than index + 1 are active.
        return Object.FindObjectsOfType<T>().Where(c => c.gameObject.activeInHierarchy).OrderBy(c => c.GetInstanceID()).ElementAt(index);
    }

    // Saved racers ("id:level") and team badges, before the Game scene loads them.
    static void Own(params string[] racers)
    {
        // "1:9" becomes {"ID":1,"EnchantLevel":9}, and the list replaces any saved racers.
        PlayerPrefs.SetString(Config.SAVE_CHARACTER_KEY, "[" + string.Join(",", racers.Select(r => "{\"ID\":" + r.Split(':')[0] + ",\"EnchantLevel\":" + r.Split(':')[1] + "}")) + "]");
    }

    static void Badges(int team, int count)
    {
        // Saves a single team's entry, which replaces every saved badge count.
        PlayerPrefs.SetString(Config.SAVE_TEAM_BADGE_KEY, "[{\"ID\":" + team + ",\"Value\":\"" + count + "\"}]");
    }

    static void OpenUpgrades(int tab)
    {
        Tap("GameUI.onClickUpgrade");
        Frames.Run(1f);
        // As the tests use it: 0 is racers, 1 team buffs, 2 parts and 3 the other upgrades.
        Top<UpgradePopup>().m_menu.Select(tab);
    }

    static void AssertShopInvite(string key)
    {
        // The invite's text names the currency that fell short. Cancel closes it, and 1.2 s pass
        // before the next step.
        Assert.Equal(LangPack.Get(key), Top<ShopInducePopup>().m_descLabel.text);
        Tap("ShopInducePopup.OnClickCancel");
        Frames.Run(1.2f);
    }

    [Fact]
    public void C1_UpgradingARacerSpendsGoldAndBadges_AndItsInfoShowsTheRacerThenTheCar()
    {
        Own("1:0");
        Badges(1, 15);
        EnterGame(5000);
        Tap("GameUI.onClickUpgrade");
        // Touch is off while the popup opens and comes back after one second.
        Assert.False(UICamera.ValidTouch);
        Frames.Run(1f);
        Assert.True(UICamera.ValidTouch);

        // Going from level 0 to 1 costs 1000 gold and 10 badges: 5000 → 4000 and 15 → 5.
        Tap("RacerUprageCell.onClickUpgrade");
        Assert.Equal(4000, Wealth.Instance.Gold);
        Assert.Equal(5, Wealth.Instance.GetTeamBadge(1));
        Assert.Equal("[{\"ID\":1,\"EnchantLevel\":1}]", PlayerPrefs.GetString(Config.SAVE_CHARACTER_KEY));
        Assert.Equal("Lv. [0ffffc]1[-]", Cell<RacerUprageCell>().m_levelLabel.text);

        Tap("RacerUprageCell.onClickInfo");
        // Three seconds let the typewriter labels finish the name and the description.
        Frames.Run(3f);
        CharacterInfoPopup info = Top<CharacterInfoPopup>();
        Assert.Equal("Blaze", info.m_nameEngTypewriter.m_label.text);
        Assert.Equal(CharacterTable.GetData(1).descript, info.m_descTypewriter_1.m_label.text);
        // Car opens the info of the racer's car, found through CharacterTable's CarID.
        Tap("CharacterInfoPopup.onClickCar");
        Assert.Equal(CarTable.GetData(CharacterTable.GetData(1).CarID).name_eng, Top<CarInfoPopup>().m_carInfoUI.m_nameEngLabel.text);
    }

    [Fact]
    public void C2_UpgradingATeamBuffSpendsBadges_AndItsRacersOpenTheirInfo()
    {
        Own("1:0");
        Badges(1, 250);
        EnterGame();
        OpenUpgrades(1);
        // The team buff costs 100 badges (250 → 150) and is saved at level 1.
        Tap("TeamUpgradeCell.onClick");
        Assert.Equal(150, Wealth.Instance.GetTeamBadge(1));
        Assert.Equal(1, TeamBuffManager.Instance.GetTeamBuff(1).EnchantLevel);
        Assert.Contains("{\"ID\":1,\"EnchantLevel\":1}", PlayerPrefs.GetString(Config.SAVE_TEAM_BUFF_KEY));
        // The second team cell's button is disabled.
        Assert.False(Cell<TeamUpgradeCell>(1).m_button.Enabled);

        // Thumbnail 1 leaves the upgrade popup on top, while the first thumbnail opens the racer's
        // info.
        Tap("ThumbnailCharacterCell#1.onClick");
        Assert.Equal(PopupType.UpgradePopup, PopupUI.popupStack.Last().popupType);
        Tap("ThumbnailCharacterCell.onClick");
        Assert.Equal(PopupType.CharacterInfoPopup, PopupUI.popupStack.Last().popupType);
    }

    [Fact]
    public void C3_UpgradingAPartSpendsItsCurrency_AndSavesTheBuff()
    {
        // A single car, id 1, sits in slot 0, and the drag puts it on the starting point.
        PlayerPrefs.SetString(Config.SAVE_CAR_KEY, "[{\"ID\":1,\"SlotIndex\":0,\"UniqueKey\":1,\"StatGrade\":-1}]");
        EnterGame(2500);
        Player.Command("drag CarSlot#0 StartingPointUI");
        OpenUpgrades(2);
        Assert.Equal("Motor", Cell<PartsUpagrdeCell>().m_nameLabel.text);
        // Motor, the first parts cell, costs 1000 gold (2500 → 1500) and is saved as buff ID 1.
        Tap("PartsUpagrdeCell.onClick");
        Assert.Equal(1500, Wealth.Instance.Gold);
        Assert.Equal(1, BuffManager.Instance.GetBuff(SkillType.Motor).EnchantLevel);
        Assert.Contains("{\"ID\":1,\"EnchantLevel\":1,", PlayerPrefs.GetString(Config.SAVE_BUFF_KEY));

        // Bearing, cell 2, raises gold per second above the value read before it.
        float goldPerSec = GameLayer.Instance.GoldPerSec;
        Tap("PartsUpagrdeCell#2.onClick");
        Assert.Equal(1, BuffManager.Instance.GetBuff(SkillType.Bearing).EnchantLevel);
        Assert.True(GameLayer.Instance.GoldPerSec > goldPerSec);
    }

    [Fact]
    public void C4_BuyingAutoMergeWithDiamondsStartsMergingTheGarage()
    {
        EnterGame(5000, 60);
        // Buying a car puts a second id 1 car in normal garage 0.
        Tap("GameUI.onClickBuyCar");
        Assert.Equal(2, CarManager.Instance.GetCars(GarageType.Normal, 0).Count(c => c.Data.id == 1));
        OpenUpgrades(3);
        // Auto merge costs 50 diamonds (60 → 10).
        Tap("OtherUpgradeCell.onClick");
        Assert.Equal(10, Wealth.Instance.Diamond);
        Assert.Equal(1, BuffManager.Instance.GetBuff(SkillType.AutoFusion).EnchantLevel);

        // The buff's Value is waited out as seconds plus a half-second margin. By then the two id
        // 1 cars have merged into one id 2 car.
        Frames.Run(BuffManager.Instance.GetBuff(SkillType.AutoFusion).Value + 0.5f);
        Assert.Equal(new[] { 2 }, CarManager.Instance.GetCars(GarageType.Normal, 0).Select(c => c.Data.id));
    }

    [Fact]
    public void UpgradesShortOfTheirCurrencyOpenTheShopInviteAndSpendNothing()
    {
        Own("1:0");
        Badges(1, 5);
        // 1500 gold, 10 diamonds and 5 badges.
        EnterGame(1500, 10);
        OpenUpgrades(0);
        // The racer upgrade needs 1000 gold and 10 badges (see C1). The gold is enough, so the
        // badge invite shows.
        Tap("RacerUprageCell.onClickUpgrade");
        AssertShopInvite("ShopInducePopupDescTeamBadge");
        Top<UpgradePopup>().m_menu.Select(1);
        Tap("TeamUpgradeCell.onClick");
        AssertShopInvite("ShopInducePopupDescTeamBadge");
        Top<UpgradePopup>().m_menu.Select(2);
        // Part 4 costs more than 1500 gold. Later, auto merge's 50 diamonds exceed the 10 held, so
        // its invite is the cash one.
        Tap("PartsUpagrdeCell#4.onClick");
        AssertShopInvite("ShopInducePopupDescGold");
        Top<UpgradePopup>().m_menu.Select(3);
        Tap("OtherUpgradeCell.onClick");
        AssertShopInvite("ShopInducePopupDescCash");

        // No balance changed and no level rose.
        Assert.Equal(new long[] { 1500, 10, 5 }, new[] { Wealth.Instance.Gold, Wealth.Instance.Diamond, Wealth.Instance.GetTeamBadge(1) });
        Assert.Equal(0, CharacterManager.Instance.GetCharacter(1).EnchantLevel);
        Assert.Equal(0, TeamBuffManager.Instance.GetTeamBuff(1).EnchantLevel);
    }

    [Fact]
    public void AtTheLevelCapTheUpgradeButtonsGiveWayToMax()
    {
        // Racer at level 9, team buff at MAX_TEAM_BUFF_ENCHANT, Motor (buff ID 1) at 10, and
        // 500000 gold so that no price blocks the taps.
        Own("1:9");
        Badges(1, 1000);
        PlayerPrefs.SetString(Config.SAVE_TEAM_BUFF_KEY, "[{\"ID\":1,\"EnchantLevel\":" + Config.MAX_TEAM_BUFF_ENCHANT + "}]");
        PlayerPrefs.SetString(Config.SAVE_BUFF_KEY, "[{\"ID\":1,\"EnchantLevel\":10,\"Rate\":\"0\"}]");
        EnterGame(500000);
        OpenUpgrades(0);
        // One upgrade from level 9 reaches the cap, and the max button replaces the upgrade
        // button.
        Tap("RacerUprageCell.onClickUpgrade");
        RacerUprageCell racer = Cell<RacerUprageCell>();
        Assert.True(CharacterManager.Instance.GetCharacter(1).IsMax);
        Assert.True(racer.m_maxButtonObject.activeSelf);
        Assert.False(racer.m_upgradeButton.gameObject.activeSelf);

        Top<UpgradePopup>().m_menu.Select(1);
        // A maxed team buff hides its button and labels the next value MAX.
        Assert.False(Cell<TeamUpgradeCell>().m_button.gameObject.activeSelf);
        Assert.Equal("MAX", Cell<TeamUpgradeCell>().m_nextValueLabel.text);
        Top<UpgradePopup>().m_menu.Select(2);
        // The maxed Motor cell's button is disabled, and its tap is refused without spending gold.
        Assert.False(Cell<PartsUpagrdeCell>().m_button.Enabled);
        long gold = Wealth.Instance.Gold;
        Assert.EndsWith("is disabled", Refused("tap PartsUpagrdeCell.onClick"));
        Assert.Equal(gold, Wealth.Instance.Gold);
    }

    [Fact]
    public void D1_SwitchingToAnOpenTrackEntersItAndSavesIt()
    {
        Own("1:0");
        // Rare car 11 in slot 0 is saved as playing, so PlayRareCarCount starts at 1.
        PlayerPrefs.SetString(Config.SAVE_CAR_KEY, "[{\"ID\":11,\"SlotIndex\":0,\"UniqueKey\":1,\"StatGrade\":-1}]");
        PlayerPrefs.SetString(Config.SAVE_PLAY_CARS_KEY, "[1]");
        EnterGame();
        Assert.Equal(1, GameLayer.Instance.PlayRareCarCount);
        Tap("GameUI.onClickTrack");
        Frames.Run(1f);
        // Tab 1 is track 2. Enter closes every popup, selects and saves track 2 and leaves only
        // its track object active, while the playing rare car stays counted.
        Top<TrackPopup>().m_menu.Select(1);
        Tap("TrackPopup.onClickEnter");
        Frames.Run(1.5f);

        Assert.Empty(PopupUI.popupStack);
        Assert.Equal(2, TrackManager.Instance.selectTrack.Data.id);
        Assert.Equal(2, PlayerPrefs.GetInt(Config.SAVE_SELECT_TRACK_KEY));
        Assert.Equal(new[] { 2 }, GameLayer.Instance.m_trackObjects.Where(t => t.gameObject.activeSelf).Select(t => t.ID));
        Assert.Equal(1, GameLayer.Instance.PlayRareCarCount);
    }

    [Fact]
    public void ATrackStaysLockedUntilARacerOfItsTeamIsOwned()
    {
        EnterGame();
        Tap("GameUI.onClickTrack");
        Frames.Run(1f);
        TrackPopup popup = Top<TrackPopup>();
        // Tab 2 is track 3, which is locked: the lock shows, and the enter button and upgrade
        // content are hidden.
        popup.m_menu.Select(2);
        Assert.True(popup.m_lockObject.activeSelf);
        Assert.False(popup.m_enterButton.gameObject.activeSelf);
        Assert.False(popup.m_upgradeContentObject.activeSelf);

        // Adding the first racer of track 3's team unlocks it. The tab is switched away and back
        // before the check.
        CharacterManager.Instance.AddCharacter(TeamTable.GetData(TrackTable.GetData(3).TeamID).TeamCharacterIDs[0]);
        popup.m_menu.Select(0);
        popup.m_menu.Select(2);
        Assert.False(popup.m_lockObject.activeSelf);
        Assert.True(popup.m_enterButton.gameObject.activeSelf);
    }

    [Fact]
    public void D2_BuyingATrackSlotSpendsDiamondsAndOpensAStartingPlace()
    {
        EnterGame(5000, 70);
        Tap("GameUI.onClickTrack");
        Frames.Run(1f);
        // A paid track slot costs 50 diamonds (70 → 20), is saved, and makes track 1's starting
        // point read 0/4.
        Tap("TrackPopup.onClickBuyTrackSlot");
        Assert.Equal(20, Wealth.Instance.Diamond);
        Assert.Equal(1, TrackManager.Instance.GetTrack(1).PayTrackSlotCount);
        Assert.Contains("\"PayTrackSlotCount\":1", PlayerPrefs.GetString(Config.SAVE_TRACK_KEY));
        Assert.Equal("0/4", GameLayer.Instance.GetTrackObject(1).StartingPointUI.m_countTextMesh.text);

        // 20 diamonds are too few, so the second buy opens the cash invite and the count stays at
        // 1.
        Tap("TrackPopup.onClickBuyTrackSlot");
        AssertShopInvite("ShopInducePopupDescCash");
        Assert.Equal(1, TrackManager.Instance.GetTrack(1).PayTrackSlotCount);
    }

    [Fact]
    public void D3_UpgradingATrackPaysInItsOwnCurrency_AndTheInfoToggles()
    {
        Own("1:0");
        Badges(1, 60);
        EnterGame(1200);
        Tap("GameUI.onClickTrack");
        Frames.Run(1f);
        // Track 1's gold upgrade costs 500 gold (1200 → 700) and sets GoldValue to 15. Its team
        // badge upgrade changes nothing.
        Tap("TrackPopup.onClickUpgradeGold");
        Assert.Equal(700, Wealth.Instance.Gold);
        Assert.Equal(15, TrackManager.Instance.GetTrack(1).GoldValue);
        Tap("TrackPopup.onClickUpgradeTeamBadge");
        Assert.Equal(700, Wealth.Instance.Gold);
        Assert.Equal(0, TrackManager.Instance.GetTrack(1).TeamBadgeLevel);

        TrackPopup popup = Top<TrackPopup>();
        // On track 2 the team badge upgrade costs 50 badges (60 → 10) and is saved at level 1. Its
        // gold upgrade opens the team badge invite and stays at level 0.
        popup.m_menu.Select(1);
        Tap("TrackPopup.onClickUpgradeTeamBadge");
        Assert.Equal(10, Wealth.Instance.GetTeamBadge(1));
        Assert.Equal(1, TrackManager.Instance.GetTrack(2).TeamBadgeLevel);
        Assert.Contains("\"TeamBadgeLevel\":1", PlayerPrefs.GetString(Config.SAVE_TRACK_KEY));
        Tap("TrackPopup.onClickUpgradeGold");
        AssertShopInvite("ShopInducePopupDescTeamBadge");
        Assert.Equal(0, TrackManager.Instance.GetTrack(2).GoldLevel);

        // Info and Resistance show both panels. Closing the info and tapping Resistance again
        // hides both, so Resistance toggles its panel.
        Tap("TrackPopup.onClickTrackInfo");
        Tap("TrackPopup.onClickTrackResistance");
        Assert.True(popup.m_trackInfoObject.activeSelf && popup.m_trackResistanceContentObject.activeSelf);
        Assert.Equal("Red Canyon", popup.m_trackDescLabel.text);
        Tap("TrackPopup.onClickTrackInfoClose");
        Tap("TrackPopup.onClickTrackResistance");
        Assert.False(popup.m_trackInfoObject.activeSelf || popup.m_trackResistanceContentObject.activeSelf);
    }

    [Fact]
    public void ATrackAtItsCapsSellsNoSlotAndOffersNoGoldUpgrade()
    {
        // Track 1 is saved with the most paid slots and gold level 10.
        PlayerPrefs.SetString(Config.SAVE_TRACK_KEY, "[{\"ID\":1,\"FreeTrackSlotCount\":3,\"PayTrackSlotCount\":" + Config.MAX_TRACK_PAY_SLOT + ",\"GoldLevel\":10,\"GoldValue\":60,\"TeamBadgeLevel\":0,\"TeamBadgeValue\":0}]");
        PlayerPrefs.SetInt(Config.SAVE_SELECT_TRACK_KEY, 1);
        EnterGame(5000, 100);
        Tap("GameUI.onClickTrack");
        Frames.Run(1f);
        TrackPopup popup = Top<TrackPopup>();
        // Both capped buttons are disabled, and the slot tap is refused with no diamonds spent
        // while the same popup stays. The team badge button remains enabled.
        Assert.EndsWith("is disabled", Refused("tap TrackPopup.onClickBuyTrackSlot"));
        Assert.Equal(100, Wealth.Instance.Diamond);
        Assert.Same(popup, Top<TrackPopup>());
        Assert.False(popup.m_trackSlotButton.Enabled);
        Assert.False(popup.m_goldButton.Enabled);
        Assert.True(popup.m_teamBadgeButton.Enabled);
    }
}
