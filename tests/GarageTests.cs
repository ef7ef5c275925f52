/*
 * End-to-end garage tests that play the Game scene. Each test may first seed PlayerPrefs, with
 * cars through GarageHolds or raw keys, and must do so before EnterGame loads the scene. It then
 * drives play with typed Player commands and advances time with Frames.Run. Results are read back
 * through Normal for the normal slot ids, Popups for the open popups, Wealth and other manager
 * singletons, the show text dump, and the save keys written to PlayerPrefs.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs A1-A9: the garage, merges, the idle track, car boxes, garage slots and car info, from the Game scene.
public class GarageTests : GameTest
{
    // Cars standing in the normal garage before the Game scene loads: ids by slot index, 0 = empty.
    static void GarageHolds(params int[] ids)
    {
        // The slot index is taken before the filter, so GarageHolds(1, 0, 2) puts cars in slots 0
        // and 2. The second Select numbers only the kept cars, giving them UniqueKeys 1 and 2.
        var cars = ids.Select((id, slot) => new { id, slot }).Where(c => c.id > 0)
            .Select((c, n) => "{\"ID\":" + c.id + ",\"SlotIndex\":" + c.slot + ",\"UniqueKey\":" + (n + 1) + ",\"StatGrade\":-1}");
        PlayerPrefs.SetString(Config.SAVE_CAR_KEY, "[" + string.Join(",", cars) + "]");
        // Keys count only non-zero ids, so this stored value is never below the highest UniqueKey
        // written above.
        PlayerPrefs.SetInt(Config.SAVE_UNIQUE_KEY, ids.Length);
    }

    static CarSlot Slot(int index, GarageType type = GarageType.Normal, int team = 0)
    {
        // A2 passes the rare car's TeamID together with GarageType.Rare to reach that team's
        // garage.
        return GarageUI.Instance.GetCarSlot(type, team, index);
    }

    static int[] Normal()
    {
        // Only the unlocked normal slots are read. A slot whose car is null or destroyed reads as
        // 0 through Unity's object-to-bool conversion.
        return Enumerable.Range(0, MRUser.Instance.GarageNormalSlotCount).Select(i => Slot(i).car ? Slot(i).car.Data.id : 0).ToArray();
    }

    static PopupType[] Popups()
    {
        // The filter drops null or destroyed popups that are still in the stack.
        return PopupUI.popupStack.Where(p => p).Select(p => p.popupType).ToArray();
    }

    [Fact]
    public void A1_BuyingACarSpendsThePriceAndPutsATierOneCarInTheFirstFreeSlot()
    {
        EnterGame(gold: 5000);
        int price = RecordManager.Instance.CarPurchasePrice;

        GameObject wealthBar = UnityEngine.Object.FindObjectOfType<WealthUI>().gameObject;
        // Turning the bar off and on runs its OnDisable and OnEnable once more before the
        // purchase; the label is checked at the end.
        wealthBar.SetActive(false);
        wealthBar.SetActive(true);
        Player.Command("tap GameUI.onClickBuyCar");

        Assert.Equal(5000 - price, Wealth.Instance.Gold);
        // With no saved cars, slot 0 already holds a tier-one car, so the purchase lands in slot
        // 1, as the saved JSON check below confirms.
        Assert.Equal(new[] { 1, 1, 0, 0, 0 }, Normal());
        Assert.True(RecordManager.Instance.CarPurchasePrice > price);
        Assert.Equal((5000 - price).ToString(), PlayerPrefs.GetString(Config.SAVE_GOLD_KEY));
        Assert.Contains("\"ID\":1,\"SlotIndex\":1", PlayerPrefs.GetString(Config.SAVE_CAR_KEY));
        // The raised price must also be saved, so it survives a reload.
        Assert.Equal(RecordManager.Instance.CarPurchasePrice, PlayerPrefs.GetInt(Config.SAVE_CAR_PURCHASE_PRICE_KEY));
        Frames.Run(1.5f);
        // After 1.5 s the label shows the gold with thousands grouping. The test builds the
        // expected text with the same format, e.g. 4700 shows as 4,700.
        Assert.Contains("Wealth/m_goldValueLabel: " + (5000 - price).ToString("#,##0"), Player.Command("show"));
    }

    [Fact]
    public void A2_DraggingACarOntoItsTwinMergesThemIntoTheNextTierWithItsAnimationAndALevelUp()
    {
        GarageHolds(1, 1);
        // Nine experience points are seeded; the one merge below must then reach level 1, which
        // the level check and the level-up popup confirm.
        PlayerPrefs.SetInt(Config.SAVE_PLAYER_EXP_KEY, 9);
        EnterGame();
        GameUI.Instance.m_playerThumbnailUI.gameObject.SetActive(false);
        GameUI.Instance.m_playerThumbnailUI.gameObject.SetActive(true);

        // The merged car appears in the slot the car was dropped on, slot 0, and the dragged car's
        // slot empties.
        Player.Command("drag CarSlot#1 CarSlot#0");

        Assert.Equal(new[] { 2, 0, 0, 0, 0 }, Normal());
        Assert.Equal(1, MRUser.Instance.Level);
        Assert.Equal(new[] { PopupType.PlayerLevelUPPopup, PopupType.MergeAnimationPopup }, Popups());
        Assert.Contains("[{\"ID\":2,\"SlotIndex\":0", PlayerPrefs.GetString(Config.SAVE_CAR_KEY));
        Frames.Run(4f);
        // After 4 s the merge animation popup has closed and only the level-up popup remains.
        Assert.Equal(new[] { PopupType.PlayerLevelUPPopup }, Popups());
        string screen = Player.Command("show");
        // In the dump a dash is an empty slot and lock is the locked sixth slot.
        Assert.Contains("Garage/L0 cars: 2 - - - - lock", screen);
        Assert.Contains("m_playerThumbnailUI/m_levelLabel: 1", screen);
    }

    [Fact]
    public void A2_MergingTwoTopTierCarsMakesARareCarInItsTeamsGarageAndShowsItsCard()
    {
        GarageHolds(10, 10);
        EnterGame();

        Player.Command("drag CarSlot#1 CarSlot#0");

        // Single shows that both tier-10 cars were used up and only the new rare car remains.
        Car rare = CarManager.Instance.Cars.Single();
        Assert.Equal(GarageType.Rare, rare.Data.Type);
        Assert.Same(rare, Slot(0, GarageType.Rare, rare.Data.TeamID).car);
        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, Normal());
        Assert.Contains(PopupType.RareMergeAnimationPopup, Popups());
        Frames.Run(2.5f);
        // After 2.5 s the rare car's card sits on top of the stack.
        Assert.Equal(PopupType.CarInfoPopup, Popups().Last());
        Assert.Contains(rare.Data.name_eng, Player.Command("show"));
    }

    [Fact]
    public void A3_QuickMergeBoughtWithDiamondsMergesTheLowestPairOnEachTap()
    {
        GarageHolds(2, 1, 2, 1);
        PlayerPrefs.SetInt(Config.SAVE_PLAYER_LEVEL_KEY, 3);
        // Fifteen diamonds are given; the check below leaves 5, so the quick merge cost 10.
        EnterGame(diamonds: 15);

        Player.Command("tap GameUI.onClickQuickMerge");
        Assert.Equal(PopupType.QuickMergePopup, Popups().Last());
        Player.Command("tap QuickMergePopup.onClickPay");
        Frames.Run(1.5f);

        Assert.Equal(5, Wealth.Instance.Diamond);
        Assert.True(MRUser.Instance.isQuickMerge());
        Assert.Empty(Popups());
        Player.Command("tap GameUI.onClickQuickMerge");
        // Of {2,1,2,1}, the tier-1 pair in slots 1 and 3 merges into the lower slot: {2,2,2,0,0}.
        Assert.Equal(new[] { 2, 2, 2, 0, 0 }, Normal());
        Player.Command("tap GameUI.onClickQuickMerge");
        // Next the lowest pair is tier 2 in slots 0 and 1, giving tier 3 in slot 0: {3,0,2,0,0}.
        Assert.Equal(new[] { 3, 0, 2, 0, 0 }, Normal());
    }

    [Fact]
    public void A3_TheAutoMergeBuffMergesByItselfOnItsTimer()
    {
        GarageHolds(1, 0, 0, 1);
        PlayerPrefs.SetString(Config.SAVE_BUFF_KEY, "[{\"ID\":8,\"EnchantLevel\":1,\"Rate\":\"0\"}]");
        EnterGame();
        // The buff's Value is the merge interval, and Frames.Run takes the same unit.
        float every = BuffManager.Instance.GetBuff(SkillType.AutoFusion).Value;

        // EnterGame already ran 1 s, so the two checks fall 0.5 s before and 0.5 s after the
        // interval since the scene started.
        Frames.Run(every - 1.5f);
        // Take(4) compares only the slots this test seeded.
        Assert.Equal(new[] { 1, 0, 0, 1 }, Normal().Take(4));
        Frames.Run(1f);
        Assert.Equal(new[] { 2, 0, 0, 0 }, Normal().Take(4));
    }

    [Fact]
    public void A4_DroppingACarOnAnEmptySlotMovesItAndOnAnotherCarSwapsThem()
    {
        GarageHolds(1, 2);
        EnterGame();

        Player.Command("drag CarSlot#1 CarSlot#3");
        Assert.Equal(new[] { 1, 0, 0, 2, 0 }, Normal());
        // Different tiers swap slots; only twins merge.
        Player.Command("drag CarSlot#0 CarSlot#3");
        Assert.Equal(new[] { 2, 0, 0, 1, 0 }, Normal());
        // Both new positions are saved.
        Assert.Contains("\"ID\":1,\"SlotIndex\":3", PlayerPrefs.GetString(Config.SAVE_CAR_KEY));
        Assert.Contains("\"ID\":2,\"SlotIndex\":0", PlayerPrefs.GetString(Config.SAVE_CAR_KEY));
    }

    [Fact]
    public void A5_DroppingACarOnTheSellAreaSellsItOnceTheWarningIsConfirmed()
    {
        GarageHolds(1, 2);
        EnterGame(gold: 5000);

        Player.Command("drag CarSlot#1 GameUI.m_sellTrans");
        // The drop on the sell area does not sell yet; it opens a single warning popup first.
        Assert.Equal(PopupType.WarningPopup, Popups().Single());
        Player.Command("tap WarningPopup.OnClickOK");
        Frames.Run(1.2f);

        // Confirming pays the sold car's SellGold.
        Assert.Equal(5000 + CarTable.GetData(2).SellGold, Wealth.Instance.Gold);
        Assert.Equal(new[] { 1, 0, 0, 0, 0 }, Normal());
        Assert.DoesNotContain("\"ID\":2", PlayerPrefs.GetString(Config.SAVE_CAR_KEY));
    }

    [Fact]
    public void A6_ACarOnTheTrackPaysGoldAndTeamBadgesEachLapUntilItIsCalledBack()
    {
        GarageHolds(1, 2);
        EnterGame(gold: 5000);
        // The track is chosen before the drag, so the car races on track 2.
        TrackManager.Instance.SelectTrack(2);
        Track track = TrackManager.Instance.selectTrack;

        Player.Command("drag CarSlot#1 StartingPointUI");

        Car car = Slot(1).car;
        Assert.Equal(CarStatus.Play, car.Status);
        // The first entry of the saved play list is set to 2 while the car races.
        Assert.StartsWith("[2,", PlayerPrefs.GetString(Config.SAVE_PLAY_CARS_KEY));
        Assert.True(GameLayer.Instance.GoldPerSec > 0);
        int lapGold = car.GetTrackFinishGold();
        // This waits 1.5 times one lap's pay time; e.g. 30 gold at 10 per second is 4.5 s. Exactly
        // one lap must pay in that window.
        Frames.Run(1.5f * lapGold / GameLayer.Instance.GoldPerSec);
        Assert.Equal(5000 + lapGold, Wealth.Instance.Gold);
        Assert.Equal(track.TeamBadgeValue, Wealth.Instance.GetTeamBadge(track.Data.TeamID));
        Assert.True(track.TeamBadgeValue > 0);

        // Tapping a racing car's slot calls it back.
        Player.Command("tap CarSlot#1.onClick");
        Frames.Run(1f);
        Assert.Equal(CarStatus.Wait, car.Status);
        Assert.Equal(0f, GameLayer.Instance.GoldPerSec);
        // After the recall the first saved entry becomes -1.
        Assert.StartsWith("[-1,", PlayerPrefs.GetString(Config.SAVE_PLAY_CARS_KEY));
        Frames.Run(5f);
        // Five more seconds add no gold, so the recalled car earns nothing.
        Assert.Equal(5000 + lapGold, Wealth.Instance.Gold);
    }

    [Fact]
    public void A7_ACarBoxDropsOnItsTimerAndOpensIntoACar()
    {
        GarageHolds(1);
        // The last drop time is set a minute in the past.
        PlayerPrefs.SetString(Config.SAVE_DROP_CAR_BOX_TIME_KEY, DateTime.Now.AddMinutes(-1).ToString());
        EnterGame();

        Frames.Run(Config.DROP_CAR_BOX_NORMAL_TIME_SEC);
        // The box takes slot 1, the first free slot after the car in slot 0.
        Assert.Equal(1, CarBoxManager.Instance.CarBoxs.Single().SlotIndex);
        Assert.False(Slot(1).isEmpty);
        Assert.Contains("cars: 1 box -", Player.Command("show"));

        Player.Command("tap CarSlot#1.onClick");
        Assert.True(Slot(1).car);
        Assert.Empty(CarBoxManager.Instance.CarBoxs);
        // Opening the box removes it and saves an empty box list.
        Assert.Equal("[]", PlayerPrefs.GetString(Config.SAVE_CAR_BOX_KEY));
        Assert.Equal(2, CarManager.Instance.Cars.Count);
    }

    [Fact]
    public void A8_TheLockedSlotIsBoughtWithDiamondsAndTooFewDiamondsLeadToTheShop()
    {
        // Twenty-nine diamonds is one short of the 30-diamond price checked next.
        EnterGame(diamonds: 29);
        Assert.Equal(30, ConfigTable.NormalGarageSlotDiaPrice);
        Assert.True(Slot(5).isLock);

        Player.Command("tap CarSlot#5.onClick");
        Player.Command("tap UnlockGarageSlotPopup.onClickBuy");
        // A purchase with too few diamonds stacks the shop popup on the unlock popup and keeps the
        // slot count at 5.
        Assert.Equal(new[] { PopupType.UnlockGarageSlotPopup, PopupType.ShopInducePopup }, Popups());
        Assert.Equal(5, MRUser.Instance.GarageNormalSlotCount);

        Player.Command("tap ShopInducePopup.OnClickCancel");
        Wealth.Instance.AddDiamond(1);
        // The unlock popup is still open after the shop popup is cancelled, so buying again needs
        // no new tap on the slot.
        Player.Command("tap UnlockGarageSlotPopup.onClickBuy");
        Frames.Run(1.2f);
        Assert.Empty(Popups());
        Assert.Equal(0, Wealth.Instance.Diamond);
        Assert.Equal(6, PlayerPrefs.GetInt(Config.SAVE_GARAGE_NORMAL_SLOT_KEY));
        Assert.Equal(1, AchievementManager.Instance.Datas.First(a => a.Data.Type == AchievementType.GarageSlotPurchase).value);
        Assert.False(Slot(5).isLock);
        // Only one slot unlocks; the next one becomes the locked slot.
        Assert.True(Slot(6).isLock);
    }

    [Fact]
    public void A9_AGarageTabShowsItsTeamsCarsAndALongPressOnARareCarOpensItsCard()
    {
        // Car 11 is written directly; it shows in the layer-1 garage, not the normal one.
        PlayerPrefs.SetString(Config.SAVE_CAR_KEY, "[{\"ID\":1,\"SlotIndex\":0,\"UniqueKey\":1,\"StatGrade\":-1},{\"ID\":11,\"SlotIndex\":1,\"UniqueKey\":2,\"StatGrade\":-1}]");
        EnterGame();

        Player.Command("tap dhToggleButtonsB.Select 1");
        Assert.True(GarageUI.Instance.m_layers[1].gameObject.activeSelf);
        Assert.False(GarageUI.Instance.m_layers[0].gameObject.activeSelf);
        // In layer 1, car 11 stands in slot 1 between empty slots, followed by the locked slot.
        Assert.Contains("Garage/L1 cars: - 11 - lock", Player.Command("show"));

        Player.Command("tap CarSlot#1.onPress");
        // A 1.1 s hold between press and release counts as a long press and opens the card.
        Frames.Run(1.1f);
        Player.Command("tap CarSlot#1.onRelease");
        Assert.Equal(PopupType.CarInfoPopup, Popups().Single());
        Assert.Contains("Info/m_nameEngLabel: " + CarTable.GetData(11).name_eng, Player.Command("show"));

        Player.Command("tap GameUI.onClickGarage");
        Assert.False(GarageUI.Instance.m_layers[1].gameObject.activeSelf);
        // The second tap brings back layer 1, the tab chosen before.
        Player.Command("tap GameUI.onClickGarage");
        Frames.Run(0.5f);
        Assert.True(GarageUI.Instance.m_layers[1].gameObject.activeSelf);
    }

    [Fact]
    public void BuyingIsRefusedBelowThePriceAndWhenTheGarageIsFull()
    {
        EnterGame(gold: 299);
        // With 299 gold, the 300 price is one short.
        Assert.Equal(300, RecordManager.Instance.CarPurchasePrice);

        Player.Command("tap GameUI.onClickBuyCar");
        Assert.Equal(LangPack.Get("AlertWarningLackGold"), AlertManager.Instance.m_label.text);
        Assert.Equal(299, Wealth.Instance.Gold);
        Wealth.Instance.AddGold(1);
        Player.Command("tap GameUI.onClickBuyCar");
        // Once the gold matches the price exactly, the purchase goes through and leaves 0.
        Assert.Equal(0, Wealth.Instance.Gold);

        Wealth.Instance.AddGold(100000);
        // After the first purchase the garage holds {1,1,0,0,0}. Three taps fill it, and the
        // fourth finds it full.
        for (int i = 0; i < 4; i++) Player.Command("tap GameUI.onClickBuyCar");
        long gold = Wealth.Instance.Gold;
        Assert.Equal(new[] { 1, 1, 1, 1, 1 }, Normal());
        Assert.Equal(LangPack.Get("AlertWarningNormalGarageSlot"), AlertManager.Instance.m_label.text);
        // The refused purchase spends no gold.
        Assert.Equal(gold, Wealth.Instance.Gold);
    }

    [Fact]
    public void ACarComesBackWhenDroppedOnALockedSlotARacingTwinOrAFullTrack()
    {
        GarageHolds(1, 1, 2, 3);
        EnterGame();

        Player.Command("drag CarSlot#1 CarSlot#5");
        // A drop on locked slot 5 returns the car to slot 1.
        Assert.Equal(new[] { 1, 1, 2, 3, 0 }, Normal());

        Player.Command("drag CarSlot#0 StartingPointUI");
        // A car that is racing is not merged with its twin; both stay in place.
        Player.Command("drag CarSlot#1 CarSlot#0");
        Assert.Equal(new[] { 1, 1, 2, 3, 0 }, Normal());

        Player.Command("drag CarSlot#2 StartingPointUI");
        Player.Command("drag CarSlot#3 StartingPointUI");
        // The three cars sent out fill all 3 track slots.
        Assert.Equal(3, TrackManager.Instance.selectTrack.TotalTrackSlotCount);
        Player.Command("drag CarSlot#1 StartingPointUI");
        // A fourth car is refused and stays waiting in the garage.
        Assert.Equal(CarStatus.Wait, Slot(1).car.Status);
        Assert.Equal(LangPack.Get("AlertWarningTrackSlot"), AlertManager.Instance.m_label.text);
        Frames.Run(1f);
        // One second later no dragged copy is left active.
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<DragObject>(), d => d.gameObject.activeInHierarchy);
    }
}
