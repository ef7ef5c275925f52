/*
 * Drives the shop through text commands and checks balances, the popup on top and saved
 * PlayerPrefs after each tap. Real-money cells are first tapped unpaid and then tapped again after
 * NPBinding.Billing.PayNextPurchase is set, so one cell shows both the refusal and the payout.
 * Every helper treats the last entry of PopupUI.popupStack as the popup on screen. Frames.Run
 * calls advance time wherever a popup opens, closes or moves on by itself.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Shop and purchases (jobs E1-E6): the shop's tabs, real-money purchases through BillingManager, boxes and gachas.
public class ShopTests : GameTest
{
    /// <summary>
    /// Returns the "show" screen dump taken after the tap, so a test can assert on labels the tap
    /// changed within the same expression.
    /// </summary>
    static string Tap(string target)
    {
        Player.Command("tap " + target);
        return Player.Command("show");
    }

    /// <summary>
    /// Enumerable.Last throws on an empty stack, so this is only called while at least one popup is
    /// open.
    /// </summary>
    static PopupType Top()
    {
        return PopupUI.popupStack.Last().popupType;
    }

    // a finger's tap on the purchase count's + or - button
    static void Press(string button)
    {
        Tap("CountingButtonUI.onPress" + button);
        Tap("CountingButtonUI.onRelease" + button);
    }

    static void OpenShop(ShopTabMenu tab)
    {
        // The tab is chosen by its ShopTabMenu name, after the shop popup has been opened by the
        // first tap.
        Player.Command("tap GameUI.onClickShop");
        Player.Command("tap ShopPopup.SetTabMenu " + tab);
        // One second of frames passes before the caller reads the shop.
        Frames.Run(1f);
    }

    [Fact]
    public void E1_DiamondsForRealMoneyAreRefusedUnpaidAndGrantedWhenTheStorePays()
    {
        EnterGame(diamonds: 0);
        OpenShop(ShopTabMenu.Cash);
        // Cash cell 0's button label carries its store price.
        Assert.Contains("Cash/Cell0/m_button/m_valueLabel: $0.99", Player.Command("show"));

        // Billing has not been told to pay, so the tap grants nothing and the shop stays on top.
        Tap("CashShopCell#0.onClick");
        Assert.Equal(0, Wealth.Instance.Diamond);
        Assert.Equal(PopupType.ShopPopup, Top());

        // With payment on, the same cell records mr.dia.100, grants 100 diamonds (0 → 100), saves
        // "100" under the cash key and opens the reward popup.
        NPBinding.Billing.PayNextPurchase = true;
        Tap("CashShopCell#0.onClick");
        Assert.Equal("mr.dia.100", NPBinding.Billing.Transactions.Last().ProductIdentifier);
        Assert.Equal(100, Wealth.Instance.Diamond);
        Assert.Equal("100", PlayerPrefs.GetString(Config.SAVE_CASH_KEY));
        Assert.Equal(PopupType.RewardPopup, Top());
    }

    [Fact]
    public void E2_APackageIsRefusedUnpaidAndWhenPaidGivesItsRewardsAndCountsAgainstItsLimit()
    {
        EnterGame(diamonds: 0);
        OpenShop(ShopTabMenu.Package);
        // Shop entry 11 is the starter package, and it has no storage record until it is bought.
        ShopData starter = ShopTable.GetData(11);
        Assert.Contains("Grid/Cell(Clone)/m_descLabel: Limit 1 per account (0/1)", Player.Command("show"));

        Tap("PackageShopCell#0.onClick");
        Assert.Equal(0, Wealth.Instance.Diamond);
        Assert.Null(ShopStorageManager.Instance.Get(starter));

        NPBinding.Billing.PayNextPurchase = true;
        // Paid, the package grants 300 diamonds and three boxes of data id 2. Its stored count
        // goes from 0 to 1, which uses up the one-per-account limit, so Valid turns false, the
        // saved JSON holds ID 11 and the label reads (1/1).
        string shown = Tap("PackageShopCell#0.onClick");
        Assert.Equal("mr.pkg.starter", NPBinding.Billing.Transactions.Last().ProductIdentifier);
        Assert.Equal(300, Wealth.Instance.Diamond);
        Assert.Equal(3, CarBoxManager.Instance.CarBoxs.Count(b => b.Data.id == 2));
        Assert.Equal(PopupType.RewardPopup, Top());
        Assert.Equal(1, ShopStorageManager.Instance.Get(starter).count);
        Assert.False(ShopStorageManager.Instance.Valid(starter));
        Assert.Contains("\"ID\":11", PlayerPrefs.GetString(Config.SAVE_SHOP_STORAGE_KEY));
        Assert.Contains("Limit 1 per account (1/1)", shown);
    }

    [Fact]
    public void E3_TheOtherTabPaysOutByAdOnceACooldownAndSellsTeamBadgeBoxesForDiamonds()
    {
        // Starts with 5000 gold and 100 diamonds.
        EnterGame(gold: 5000, diamonds: 100);
        OpenShop(ShopTabMenu.Other);
        Assert.DoesNotContain("Gacha", Player.Command("show"));

        // Cell 0 pays out through an ad. After 1.5 s gold is 5000 + 3000 = 8000, and the ad of
        // shop entry 4 is no longer valid.
        Tap("OtherShopCell#0.onClick");
        Frames.Run(1.5f);
        Assert.Equal(8000, Wealth.Instance.Gold);
        Assert.Equal(PopupType.RewardPopup, Top());
        Assert.False(AdvertisementStorageManager.Instance.ValidAD(ShopTable.GetData(4).AdId));
        // Once the reward popup is closed, a second tap on the ad cell is refused as disabled, and
        // 1.5 s later gold is still 8000.
        Tap("RewardPopup.OnClickOK");
        Frames.Run(1.2f);
        Assert.EndsWith("is disabled", Refused("tap OtherShopCell#0.onClick"));
        Frames.Run(1.5f);
        Assert.Equal(8000, Wealth.Instance.Gold);
        Assert.Equal(PopupType.ShopPopup, Top());

        // Cell 2 opens a purchase popup whose count is set through CountingButtonUI.
        Tap("OtherShopCell#2.onClick");
        Assert.Equal(PopupType.PurchasePopup, Top());
        CountingButtonUI counter = UnityEngine.Object.FindObjectOfType<CountingButtonUI>();
        // Set jumps the count to 998, so one + press must read 999.
        counter.Set(998);
        Press("Plus");
        Assert.Equal(999, counter.Count);
        // Starting from 1, the presses +, - and + leave a count of 2. Buying two costs 100 → 40
        // diamonds, 30 each, and adds 200 badges over teams 1-5, 100 per box.
        counter.Set(1);
        Press("Plus");
        Press("Minus");
        Press("Plus");
        Tap("PurchasePopup.onClickPurchase");
        Assert.Equal(40, Wealth.Instance.Diamond);
        Assert.Equal(200, Enumerable.Range(1, 5).Sum(t => Wealth.Instance.GetTeamBadge(t)));
        Assert.Equal(PopupType.PurchaseResultPopup, Top());
    }

    [Fact]
    public void E4_TheSuperRareBoxCostsDiamondsAndTooFewOpenTheCashTab()
    {
        // One super rare box takes 60 → 10 diamonds, so it costs 50 and adds a box of data id 2.
        EnterGame(diamonds: 60);

        Tap("GameUI.onClickBuyRareBox");
        Assert.Equal(10, Wealth.Instance.Diamond);
        Assert.Contains(CarBoxManager.Instance.CarBoxs, b => b.Data.id == 2);

        // With only 10 diamonds the second buy spends nothing and opens ShopInducePopup. Its OK
        // leads, 1.2 s later, to the shop with the Cash layer active.
        Tap("GameUI.onClickBuyRareBox");
        Assert.Equal(10, Wealth.Instance.Diamond);
        Assert.Equal(PopupType.ShopInducePopup, Top());
        Tap("ShopInducePopup.OnClickOK");
        Frames.Run(1.2f);
        Assert.Equal(PopupType.ShopPopup, Top());
        Assert.True(MRUtil.ShopPopup.m_layers[(int)ShopTabMenu.Cash].gameObject.activeSelf);
    }

    [Fact]
    public void E5_TheNightmareGachaCostsATenthOfItsBadgesOnceThenFullPrice()
    {
        // Team 5 starts with 40 badges.
        PlayerPrefs.SetString(Config.SAVE_TEAM_BADGE_KEY, "[{\"ID\":5,\"Value\":\"40\"}]");
        // team 1's rare garage is full: only team 5's decides
        PlayerPrefs.SetString(Config.SAVE_CAR_KEY, "[" + string.Join(",", Enumerable.Range(0, 3).Select(i => "{\"ID\":" + (11 + i) + ",\"SlotIndex\":" + i + ",\"UniqueKey\":" + (i + 1) + ",\"StatGrade\":-1}")) + "]");
        // The unique key counter is saved as 3, the highest key among the three saved cars.
        PlayerPrefs.SetInt(Config.SAVE_UNIQUE_KEY, 3);
        EnterGame();
        OpenShop(ShopTabMenu.Event);
        // The first nightmare gacha is priced at 30 badges, a tenth of the 300 shown after it.
        Assert.Contains("Event/m_nightmareGachaButton/m_valueLabel: 30", Player.Command("show"));

        // The purchase takes badges from 40 to 10, saves a purchase count of 1 and adds a team 5
        // car. The returned screen already shows the full price of 300.
        string shown = Tap("EventShopLayer.onClickNightmareGacha");
        Assert.Equal(10, Wealth.Instance.GetTeamBadge(5));
        Assert.Equal(1, PlayerPrefs.GetInt(Config.SAVE_PURCHASE_NIGHTMARE_GACHA_COUNT_KEY));
        Assert.Contains(CarManager.Instance.Cars, c => c.Data.TeamID == 5);
        Assert.Equal(PopupType.GachaResultPopup, Top());
        Assert.Contains("m_nightmareGachaButton/m_valueLabel: 300", shown);
        // After 3.5 s the gacha result gives way to the car's info popup.
        Frames.Run(3.5f);
        Assert.Equal(PopupType.CarInfoPopup, Top());
        Tap("CarInfoPopup.OnClickOK");
        Frames.Run(1.2f);

        // 10 badges are below 300, so the second try spends nothing and opens ShopInducePopup.
        Tap("EventShopLayer.onClickNightmareGacha");
        Assert.Equal(10, Wealth.Instance.GetTeamBadge(5));
        Assert.Equal(PopupType.ShopInducePopup, Top());
        Tap("ShopInducePopup.OnClickCancel");
        Frames.Run(1.2f);
        // After cancelling the invite, Info opens StatGradeInfoPopup.
        Tap("EventShopLayer.onClickInfo");
        Assert.Equal(PopupType.StatGradeInfoPopup, Top());
    }

    [Fact]
    public void E6_TheGemGachaGivesANightmareCarAndItsTeamUnlockAndTooFewGemsAreToldSo()
    {
        // Enters with 150 gems and reaches the gem shop through the wealth bar's + button.
        EnterGame(gems: 150);
        Tap("WealthUI.onClickGemPlus");
        Frames.Run(1f);

        // Gem gacha cell 0 costs 100 gems (150 → 50) and gives a team 5 car. The result, then the
        // car info and then UnlockCarInfoLimitedPopup follow in turn.
        Tap("FixedShopCell#0.onClick");
        Assert.Equal(50, Wealth.Instance.Gem);
        Assert.Contains(CarManager.Instance.Cars, c => c.Data.TeamID == 5);
        Assert.Equal(PopupType.GachaResultPopup, Top());
        Frames.Run(3.5f);
        Assert.Equal(PopupType.CarInfoPopup, Top());
        Tap("CarInfoPopup.OnClickOK");
        Frames.Run(1.2f);
        Assert.Equal(PopupType.UnlockCarInfoLimitedPopup, Top());

        // Cell 1 costs more than the 50 gems left, so the tap only shows a toast and spends
        // nothing.
        Assert.Contains("UI/Alert/Toast/Label: Not enough gems.", Tap("FixedShopCell#1.onClick"));
        Assert.Equal(50, Wealth.Instance.Gem);
    }

    [Fact]
    public void PackageLimits_ABoughtAccountPackageIsHiddenAndADailyOneCountsAgainOnANewDay()
    {
        // Packages 11 and 14 were each bought once yesterday.
        string yesterday = DateTime.Now.AddDays(-1).ToString();
        PlayerPrefs.SetString(Config.SAVE_SHOP_STORAGE_KEY, "[{\"ID\":11,\"Time\":\"" + yesterday + "\",\"Count\":1},{\"ID\":14,\"Time\":\"" + yesterday + "\",\"Count\":1}]");
        EnterGame();
        OpenShop(ShopTabMenu.Package);
        ShopData daily = ShopTable.GetData(14);

        // After a day the account-limited starter stays hidden, while the daily package reads 0/1
        // again and is valid.
        string shown = Player.Command("show");
        Assert.DoesNotContain("Starter Package", shown);
        Assert.Contains("Limit 1 per day (0/1)", shown);
        Assert.True(ShopStorageManager.Instance.Valid(daily));

        // Paying for the daily cell grants 50 diamonds and uses up today's limit.
        NPBinding.Billing.PayNextPurchase = true;
        Assert.Contains("Limit 1 per day (1/1)", Tap("PackageShopCell#2.onClick"));
        Assert.Equal("mr.pkg.daily", NPBinding.Billing.Transactions.Last().ProductIdentifier);
        Assert.Equal(50, Wealth.Instance.Diamond);
        Assert.False(ShopStorageManager.Instance.Valid(daily));
    }

    [Fact]
    public void PackagePopup_AnOfferedPackageStaysOpenUnpaidAndClosesIntoItsResultWhenPaid()
    {
        EnterGame();
        // The package popup for shop entry 13 is shown directly, outside the shop.
        PopupUI.ShowPopup(PopupType.PackagePopup, new PackagePopupData(ShopTable.GetData(13)));
        Frames.Run(1f);

        // An unpaid tap leaves the package popup on top.
        Tap("PackageShopCell.onClick");
        Assert.Equal(PopupType.PackagePopup, Top());

        NPBinding.Billing.PayNextPurchase = true;
        // Once paid, 1.2 s later the package popup is gone from the stack and PurchaseResultPopup
        // is on top. The purchase gives 500 team 1 badges and 50 gems and uses entry 13's limit.
        Tap("PackageShopCell.onClick");
        Frames.Run(1.2f);
        Assert.Equal(PopupType.PurchaseResultPopup, Top());
        Assert.DoesNotContain(PopupUI.popupStack, p => p.popupType == PopupType.PackagePopup);
        Assert.Equal(500, Wealth.Instance.GetTeamBadge(1));
        Assert.Equal(50, Wealth.Instance.Gem);
        Assert.False(ShopStorageManager.Instance.Valid(ShopTable.GetData(13)));
    }

    [Fact]
    public void Gachas_AreRefusedWithoutPayingWhileARareGarageIsFull()
    {
        PlayerPrefs.SetString(Config.SAVE_TEAM_BADGE_KEY, "[{\"ID\":5,\"Value\":\"400\"}]");
        EnterGame(gems: 500);
        // Car 61 is added until GetEmptySlot reports -1, meaning team 5's rare garage has no free
        // slot.
        while (CarManager.Instance.GetEmptySlot(GarageType.Rare, 5) != -1)
            CarManager.Instance.AddCar(61);
        int cars = CarManager.Instance.Cars.Count;
        OpenShop(ShopTabMenu.Event);

        // The nightmare gacha answers with the full-garage toast, and the Gem tab's gacha cell is
        // then tapped as well.
        Assert.Contains("The rare garage is full.", Tap("EventShopLayer.onClickNightmareGacha"));
        Player.Command("tap ShopPopup.SetTabMenu Gem");
        Tap("FixedShopCell#0.onClick");
        // Neither gacha spent badges or gems, added a car or counted a nightmare purchase, and the
        // shop stays on top.
        Assert.Equal(400, Wealth.Instance.GetTeamBadge(5));
        Assert.Equal(500, Wealth.Instance.Gem);
        Assert.Equal(cars, CarManager.Instance.Cars.Count);
        Assert.Equal(0, PlayerPrefs.GetInt(Config.SAVE_PURCHASE_NIGHTMARE_GACHA_COUNT_KEY));
        Assert.Equal(PopupType.ShopPopup, Top());
    }
}
