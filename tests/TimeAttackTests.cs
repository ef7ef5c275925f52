/*
 * Each test seeds PlayerPrefs (tickets and their last use, saved floors, the open flag, reset
 * counts) before EnterGame, then drives taps and advances frames while the race runs. GetRareCars,
 * EnterLeague and PickCarsAndStart are called in that order to reach a running floor. Popups reads
 * the popup stack after each step. Results are checked in Wealth, TimeAttackLeagueManager and the
 * saved league JSON, whose key names are matched exactly as written.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The time-attack league (jobs F1-F4): the lobby, the relay race of a floor in scene TimeAttackGameLayer, its results, the reset.
public class TimeAttackTests : GameTest
{
    // The player gets these rare cars as rewards and comes back to the Game scene.
    static void GetRareCars(params int[] ids)
    {
        // Each car arrives as a reward of count 1.
        foreach (int id in ids)
            MRUtil.ReceiveReward(RewardType.Car, id, 1);
        Player.Start("Game");
        Frames.Run(1f);
    }

    // Today's league as saved: these floors done (status per floor) with cars that are not the player's.
    static void SaveLeague(string status, params int[] floors)
    {
        PlayerPrefs.SetString(Config.SAVE_TIME_ATTACK_LEAGUE_KEY, "[" + string.Join(",", floors.Select(f =>
            "{\"ID\":" + f + ",\"GoalGrade\":0,\"Staus\":\"" + status + "\",\"UseCarIds\":[31,32,33]}")) + "]");
        // The last enter time is set to now so the saved floors count as today's. A last enter of
        // yesterday clears them, as the new-day test shows.
        PlayerPrefs.SetString(Config.SVAE_TIME_ATTACK_LEAGUT_LAST_ENTER_TIME_KEY, DateTime.Now.ToString());
    }

    static void EnterLeague()
    {
        Player.Command("tap GameUI.onClickTimeAttack");
        Player.Command("tap TimeAttackEnterPopup.onClickEnter");
        // Three seconds let the scene change to TimeAttackGameLayer with its start popup.
        Frames.Run(3f);
    }

    static void PickCarsAndStart()
    {
        // Picks the first three inventory cells, the three cars a deck needs, and then starts.
        for (int i = 0; i < 3; i++)
            Player.Command("tap TimeAttackStartInventoryCell#" + i + ".onClick");
        Player.Command("tap TimeAttackStartPopup.onClickStart");
    }

    static PopupType[] Popups()
    {
        // Where(p => p) uses UnityEngine.Object's bool conversion to drop entries that are null or
        // destroyed.
        return PopupUI.popupStack.Where(p => p).Select(p => p.popupType).ToArray();
    }

    [Fact]
    public void TheLeagueOpensWithTheThirdRareCarAndItsLobbyShowsTheFloorToPlay()
    {
        // No tickets, last used ten hours ago. The lobby later shows 5/5.
        PlayerPrefs.SetString(Config.SAVE_TIME_ATTACK_TICKET_KEY, "0");
        PlayerPrefs.SetString(Config.SAVE_USE_TIME_ATTACK_TICKET_TIME_KEY, DateTime.Now.AddHours(-10).ToString());
        EnterGame();
        // Without three rare cars the tap only raises the lock alert.
        Player.Command("tap GameUI.onClickTimeAttack");
        Assert.Equal(LangPack.Get("TimeAttackLockDesc"), AlertManager.Instance.m_label.text);
        Assert.DoesNotContain(PopupType.TimeAttackEnterPopup, Popups());

        // The third rare car opens the league and sets the open flag. Later, entering the lobby
        // sets the enter flag.
        GetRareCars(11, 12, 13);
        Assert.Contains(PopupType.TimeAttackOpenPopup, Popups());
        Assert.Equal(1, PlayerPrefs.GetInt(Config.SAVE_TIME_ATTACK_OPEN_KEY));
        Player.Command("tap GameUI.onClickTimeAttack");
        Frames.Run(0.5f);
        string lobby = Player.Command("show");
        Assert.Contains("TimeAttackEnterPopup(Clone)/Floor: [0ffffc]1[-]/6", lobby);
        Assert.Contains("TimeAttackEnterPopup(Clone)/Ticket: 5/5", lobby);
        Assert.Equal(1, PlayerPrefs.GetInt(Config.SAVE_TIME_ATTACK_ENTER_KEY));

        // With game services unavailable, Ranking must not leave the loading indicator showing.
        NPBinding.GameServices.Available = false;
        Player.Command("tap TimeAttackEnterPopup.onClickRanking");
        NPBinding.GameServices.Available = true;
        Assert.False(CommonIndicatorManager.IsShowIndicator);

        // the ticket counter hidden and shown again follows a used ticket; at midnight the reset timer counts to the next one
        GameObject ticket = UnityEngine.Object.FindObjectOfType<TimeAttackTicketUI>().gameObject;
        ticket.SetActive(false);
        ticket.SetActive(true);
        // Using one ticket takes 5/5 to 4/5. The reset timer, started half a second ahead, has run
        // out by the time the screen is read and again shows hh:mm:ss.
        Wealth.Instance.UseTimeAttackTicket(1);
        UnityEngine.Object.FindObjectOfType<TimeAttackEnterPopup>().m_resetTimerUI.startTimer(DateTime.Now.AddSeconds(0.5));
        Frames.Run(1.5f);
        lobby = Player.Command("show");
        Assert.Contains("TimeAttackEnterPopup(Clone)/Ticket: 4/5", lobby);
        Assert.Matches(@"TimeAttackEnterPopup\(Clone\)/ResetTimer: \d\d:\d\d:\d\d", lobby);
    }

    [Fact]
    public void AFloorIsARelayOfThreeCarsAndItsClearPaysThePoolsOfTheGradeAndIsSaved()
    {
        // Two tickets, one of which the start spends.
        PlayerPrefs.SetString(Config.SAVE_TIME_ATTACK_TICKET_KEY, "2");
        PlayerPrefs.SetString(Config.SAVE_USE_TIME_ATTACK_TICKET_TIME_KEY, DateTime.Now.ToString());
        EnterGame(5000);
        GetRareCars(11, 12, 13);
        EnterLeague();
        Assert.Equal("TimeAttackGameLayer", SceneManager.ActiveSceneName);
        Assert.Equal(new[] { PopupType.TimeAttackStartPopup }, Popups());
        PickCarsAndStart();
        // 100 s covers the six-lap relay. The clear pays 2000 gold (5000 → 7000), leaves 1 ticket
        // saved as "1", saves floor 1 Complete with cars 11, 12 and 13, and sets a high rank
        // between 1001 and 1999.
        Frames.Run(100f);

        Assert.Equal(new[] { PopupType.TimeAttackResultSuccessPopup }, Popups());
        Assert.Contains("UI/Main/Lap: LAP [12f965]6[-]/6", Player.Command("show"));
        Assert.Equal(7000, Wealth.Instance.Gold);
        Assert.Equal(1, Wealth.Instance.TimeAttackTicket);
        Assert.Equal("1", PlayerPrefs.GetString(Config.SAVE_TIME_ATTACK_TICKET_KEY));
        Assert.Contains("\"ID\":1,\"GoalGrade\":0,\"Staus\":\"Complete\",\"UseCarIds\":[11,12,13]", PlayerPrefs.GetString(Config.SAVE_TIME_ATTACK_LEAGUE_KEY));
        Assert.InRange(PlayerPrefs.GetInt(Config.SAVE_TIME_ATTACK_HIGH_RANK_KEY), 1001, 1999);
    }

    [Fact]
    public void AfterAClearTheNextFloorFollowsAndBackLeadsToTheGameScene()
    {
        EnterGame(5000);
        GetRareCars(11, 12, 13);
        EnterLeague();
        PickCarsAndStart();
        Frames.Run(100f);
        // Next opens floor 2's start popup on the Time Attack Frost track.
        Player.Command("tap TimeAttackResultSuccessPopup.onClickNext");
        Frames.Run(1.5f);
        Assert.Equal(new[] { PopupType.TimeAttackStartPopup }, Popups());
        Assert.Contains("TimeAttackStartPopup(Clone)/Track: Time Attack Frost", Player.Command("show"));

        // The quit time key is deleted first, so the later check shows that Back writes it again
        // on the way to the Game scene, where touch is enabled.
        PlayerPrefs.DeleteKey(Config.SAVE_QUIT_TIME_KEY);
        Player.Command("tap TimeAttackStartPopup.onClickBack");
        Frames.Run(3f);
        Assert.Equal("Game", SceneManager.ActiveSceneName);
        Assert.True(UICamera.ValidTouch);
        Assert.True(PlayerPrefs.HasKey(Config.SAVE_QUIT_TIME_KEY));
        Player.Command("tap GameUI.onClickTimeAttack");
        // The lobby then points at floor 2.
        Assert.Contains("TimeAttackEnterPopup(Clone)/Floor: [0ffffc]2[-]/6", Player.Command("show"));
    }

    [Fact]
    public void AFailedFloorPaysNothingAndIsRetriedWithTheSameCars()
    {
        // Floors 1-5 are saved Complete, so the run is floor 6, and 110 s end it as a failure.
        SaveLeague("Complete", 1, 2, 3, 4, 5);
        EnterGame(5000);
        GetRareCars(11, 12, 13);
        EnterLeague();
        PickCarsAndStart();
        Frames.Run(110f);

        Assert.Equal(new[] { PopupType.TimeAttackResultFailPopup }, Popups());
        // The failure pays no gold, leaves the high rank at 0 and saves floor 6 as Fail with
        // GoalGrade -1.
        Assert.Equal(5000, Wealth.Instance.Gold);
        Assert.Equal(0, PlayerPrefs.GetInt(Config.SAVE_TIME_ATTACK_HIGH_RANK_KEY));
        Assert.Contains("\"ID\":6,\"GoalGrade\":-1,\"Staus\":\"Fail\"", PlayerPrefs.GetString(Config.SAVE_TIME_ATTACK_LEAGUE_KEY));
        // Retry reopens floor 6's start popup, and a fresh pick has the race running within 7 s.
        Player.Command("tap TimeAttackResultFailPopup.onClickRetry");
        Frames.Run(1.5f);
        Assert.Contains("TimeAttackStartPopup(Clone)/Title: 6", Player.Command("show"));
        PickCarsAndStart();
        Frames.Run(7f);
        Assert.True(TimeAttackGameLayer.Instance.isPlay);
    }

    [Fact]
    public void TheLeagueIsResetForDiamondsAFewTimesADay()
    {
        SaveLeague("Complete", 1);
        PlayerPrefs.SetInt(Config.SAVE_TIME_ATTACK_OPEN_KEY, 1);
        // Two resets are already used today, and 120 diamonds pay for one.
        PlayerPrefs.SetInt(Config.SAVE_TIME_ATTACK_LEAGUE_TICKET_RESET_KEY, 2);
        EnterGame(5000, 120);
        Player.Command("tap GameUI.onClickTimeAttack");
        // The reset popup opens over a lobby at floor 2, because floor 1's clear is saved.
        Player.Command("tap TimeAttackEnterPopup.onClickReset");
        Assert.Contains("TimeAttackEnterPopup(Clone)/Floor: [0ffffc]2[-]/6", Player.Command("show"));

        // Paying deducts ConfigTable.TimeAttackTicketResetPrice, saves the reset count at the day
        // limit and empties the league to [], so the lobby returns to floor 1.
        Player.Command("tap TimeAttackTicketResetPopup.onClick");
        Frames.Run(1.5f);
        Assert.Equal(120 - ConfigTable.TimeAttackTicketResetPrice, Wealth.Instance.Diamond);
        Assert.Equal(ConfigTable.TimeAttackTicketResetDayLimit, PlayerPrefs.GetInt(Config.SAVE_TIME_ATTACK_LEAGUE_TICKET_RESET_KEY));
        Assert.Equal("[]", PlayerPrefs.GetString(Config.SAVE_TIME_ATTACK_LEAGUE_KEY));
        Assert.Contains("TimeAttackEnterPopup(Clone)/Floor: [0ffffc]1[-]/6", Player.Command("show"));

        // At the limit the reset button is disabled: nothing is spent and the reset popup stays
        // open.
        Player.Command("tap TimeAttackEnterPopup.onClickReset");
        Assert.EndsWith("is disabled", Refused("tap TimeAttackTicketResetPopup.onClick"));
        Frames.Run(1.5f);
        Assert.Equal(120 - ConfigTable.TimeAttackTicketResetPrice, Wealth.Instance.Diamond);
        Assert.Contains(PopupType.TimeAttackTicketResetPopup, Popups());
    }

    [Fact]
    public void CarsOfAFloorClearedTodayAreUsedUpAndADeckNeedsThreeCars()
    {
        SaveLeague("Complete", 1);
        // Floor 1 was cleared today with cars 11, 12 and 14, and the player also owns car 15.
        PlayerPrefs.SetString(Config.SAVE_TIME_ATTACK_LEAGUE_KEY, PlayerPrefs.GetString(Config.SAVE_TIME_ATTACK_LEAGUE_KEY).Replace("31,32,33", "11,12,14"));
        EnterGame();
        GetRareCars(11, 12, 14, 15);
        EnterLeague();
        long tickets = Wealth.Instance.TimeAttackTicket;
        // Cells 0 and 1 are tapped under both toggles before Start.
        Player.Command("tap TimeAttackStartInventoryCell#0.onClick");
        Player.Command("tap TimeAttackStartInventoryCell#1.onClick");
        Player.Command("tap dhToggleButtonsB.Select 1");
        Player.Command("tap TimeAttackStartInventoryCell#0.onClick");
        Player.Command("tap TimeAttackStartInventoryCell#1.onClick");
        Player.Command("tap TimeAttackStartPopup.onClickStart");
        Frames.Run(1f);

        // Start is refused with the short-deck alert. No ticket is spent, and floor 1 stays the
        // last complete floor.
        Assert.Equal(LangPack.Get("AlertWarningLackDeckCar"), AlertManager.Instance.m_label.text);
        Assert.Equal(new[] { PopupType.TimeAttackStartPopup }, Popups());
        Assert.Equal(tickets, Wealth.Instance.TimeAttackTicket);
        Assert.Equal(1, TimeAttackLeagueManager.Instance.GetCompleteLastFloorID());
    }

    [Fact]
    public void WithoutATicketTheRaceStartsAfterAnAdAndATicketComesBackAnHourAfterUse()
    {
        // No tickets, last used just now.
        PlayerPrefs.SetString(Config.SAVE_TIME_ATTACK_TICKET_KEY, "0");
        PlayerPrefs.SetString(Config.SAVE_USE_TIME_ATTACK_TICKET_TIME_KEY, DateTime.Now.ToString());
        EnterGame();
        GetRareCars(11, 12, 13);
        EnterLeague();
        // Without a ticket the start popup stays up at first. After 7 s the race runs with 0
        // tickets, and floor 1 is saved in Progress with GoalGrade -1.
        PickCarsAndStart();
        Assert.Equal(new[] { PopupType.TimeAttackStartPopup }, Popups());
        Frames.Run(7f);
        Assert.True(TimeAttackGameLayer.Instance.isPlay);
        Assert.Equal(0, Wealth.Instance.TimeAttackTicket);
        Assert.Contains("\"ID\":1,\"GoalGrade\":-1,\"Staus\":\"Progress\"", PlayerPrefs.GetString(Config.SAVE_TIME_ATTACK_LEAGUE_KEY));

        // Moving the last use back one ticket interval and reloading gives back exactly one
        // ticket.
        PlayerPrefs.SetString(Config.SAVE_USE_TIME_ATTACK_TICKET_TIME_KEY, DateTime.Now.AddHours(-ConfigTable.TimeAttackTicketIntervalHour).ToString());
        Wealth.Instance.LoadTimeAttackTicketData();
        Assert.Equal(1, Wealth.Instance.TimeAttackTicket);
    }

    [Fact]
    public void ANewDayClearsTheLeagueAndTheResetCount()
    {
        SaveLeague("Complete", 1, 2);
        // The last enter was yesterday, with 3 resets used.
        PlayerPrefs.SetString(Config.SVAE_TIME_ATTACK_LEAGUT_LAST_ENTER_TIME_KEY, DateTime.Now.AddDays(-1).ToString());
        PlayerPrefs.SetInt(Config.SAVE_TIME_ATTACK_LEAGUE_TICKET_RESET_KEY, 3);
        PlayerPrefs.SetInt(Config.SAVE_TIME_ATTACK_OPEN_KEY, 1);
        // Loading on a new day zeroes the reset count in Wealth and PlayerPrefs, moves the last
        // enter time to today and clears the floors, so the lobby shows floor 1.
        EnterGame();

        Assert.Equal(0, Wealth.Instance.TicketResetCount);
        Assert.Equal(0, PlayerPrefs.GetInt(Config.SAVE_TIME_ATTACK_LEAGUE_TICKET_RESET_KEY));
        Assert.Equal(DateTime.Now.Date, TimeAttackLeagueManager.Instance.LastEnterTime.Date);
        Player.Command("tap GameUI.onClickTimeAttack");
        Assert.Contains("TimeAttackEnterPopup(Clone)/Floor: [0ffffc]1[-]/6", Player.Command("show"));
    }
}
