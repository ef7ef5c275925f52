using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The online jobs J1, J2, B9, B10, H4, H5, G1-G4: the game against the game-server stand-in on a free port.
public class OnlineTests : GameTest, IDisposable
{
    /// <summary>
    /// Key of the local player's record in the server state; Me reads the record stored under it.
    /// </summary>
    const string Uid = "local-player-0001";
    /// <summary>
    /// Captured before the constructor repoints Config.BASE_URL, so Dispose can put the original
    /// address back.
    /// </summary>
    readonly string m_baseUrl = Config.BASE_URL;
    readonly GameServer m_server;

    public OnlineTests()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        m_server = new GameServer(port);
        m_server.Start();
        Config.BASE_URL = m_server.Url;
        // managers that keep server answers for minutes, and the nickname of this run of the game
        foreach (Type t in new[] { typeof(DH_Singleton<MessageManager>), typeof(DH_Singleton<PvpManager>) })
            t.GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // Clearing the nickname makes PvP tests meet the nickname step unless the server record
        // already holds one.
        MRUser.Instance.SetNickname(null);
    }

    void IDisposable.Dispose()
    {
        // The inherited Dispose runs first; only then are BASE_URL restored and the server
        // stopped.
        Dispose();
        Config.BASE_URL = m_baseUrl;
        m_server.Dispose();
    }

    /// <summary>
    /// With a positive wait, frames are advanced for that many seconds after the tap so requests
    /// and popup animations can finish; with zero the caller steps frames itself.
    /// </summary>
    static void Tap(string line, float wait = 0f)
    {
        Player.Command("tap " + line);
        if (wait > 0f) Frames.Run(wait);
    }

    /// <summary>
    /// Single throws unless exactly one live component of type T exists, so a missing or duplicated
    /// popup fails the test here.
    /// </summary>
    static T Open<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>().Single();

    static string Toast => AlertManager.Instance.m_label.text;

    GameServerStandIn.Player Me => m_server.State.Players[Uid];

    // A returning player with three rare cars of team 1 (characters 1-3), PvP open, and the nickname given on the server.
    void EnterPvpGame(string nickname = null, long diamonds = 0)
    {
        // Builds a three-car save: for i = 0 the entry is ID 11, SlotIndex 0, UniqueKey 1, and i =
        // 2 gives ID 13, SlotIndex 2, UniqueKey 3, all with StatGrade -1.
        PlayerPrefs.SetString(Config.SAVE_CAR_KEY, "[" + string.Join(",", Enumerable.Range(0, 3).Select(i => "{\"ID\":" + (11 + i) + ",\"SlotIndex\":" + i + ",\"UniqueKey\":" + (i + 1) + ",\"StatGrade\":-1}")) + "]");
        PlayerPrefs.SetString(Config.SAVE_CHARACTER_KEY, "[{\"ID\":1,\"EnchantLevel\":0},{\"ID\":2,\"EnchantLevel\":0},{\"ID\":3,\"EnchantLevel\":0}]");
        PlayerPrefs.SetInt(Config.SAVE_PVP_OPEN_KEY, 1);
        // A given nickname replaces the server record with one holding only that nickname; a null
        // nickname leaves whatever record the test already put there, score included.
        if (nickname != null) m_server.State.Players[Uid] = new GameServerStandIn.Player { Nickname = nickname };
        EnterGame(diamonds: diamonds);
    }

    [Fact]
    public void J1_AnOlderGameThanTheServerAllowsGetsTheUpdateNoticeAndStaysAtTitle()
    {
        // Seeds a minimum allowed version that the running game is below, so the title must show
        // the update notice.
        m_server.State.AndroidEnableVersion = "1.0.7";
        Player.Start("Title");
        Frames.Run(0.5f);
        Assert.Equal(PopupType.UpdateAlertPopup, PopupUI.popupStack.Single().popupType);

        Tap("UpdateAlertPopup.onClick");
        // The update button opens the store page through Application.OpenURL, recorded last in
        // OpenedURLs.
        Assert.Equal("market://details?id=YOUR_PACKAGE_NAME", Application.OpenedURLs.Last());
        // Tapping the title while the notice is up must not leave the Title scene.
        Tap("TitleUI.onClick", 1f);
        Assert.Equal("Title", SceneManager.ActiveSceneName);

        // As plain text "1.0.10" sorts below "1.0.7", yet the notice must still appear, so the
        // version check must compare by version parts.
        m_server.State.AndroidEnableVersion = "1.0.10";
        Player.Start("Title");
        Frames.Run(0.5f);
        Assert.Equal(PopupType.UpdateAlertPopup, PopupUI.popupStack.Single().popupType);
    }

    [Fact]
    public void J2_TheServiceEndNoticeShowsOnceADayForAnAsianCountryOtherThanKorea()
    {
        // The country string carries three semicolon-separated parts; Japan is in Asia but is not
        // Korea, which the notice targets.
        m_server.State.Country = "JP;JPN;Japan";
        // Marking the notice as last shown a day ago makes it due on this start.
        PlayerPrefs.SetString(MRUser.OPEN_SERVICE_END_TIME_KEY, DateTime.Now.AddDays(-1).ToString());
        Player.Start("Game");
        Frames.Run(1f);
        Assert.Contains(PopupUI.popupStack, p => p.popupType == PopupType.GameServiceEndNoticePopup);
        // Showing the notice rewrites the stored time to today, which is what keeps the second
        // start below from showing it again.
        Assert.Equal(DateTime.Now.Date, DateTime.Parse(PlayerPrefs.GetString(MRUser.OPEN_SERVICE_END_TIME_KEY)).Date);

        Player.Start("Game");
        Frames.Run(1f);
        Assert.DoesNotContain(PopupUI.popupStack, p => p.popupType == PopupType.GameServiceEndNoticePopup);
    }

    [Fact]
    public void B9_AMailboxMessageIsClaimedFromTheServerAndItsRewardGiven()
    {
        EnterGame(diamonds: 5);
        Tap("GameUI.onClickMessage", 0.5f);
        Assert.Equal(2, MessageManager.Instance.Messages.Count);

        Tap("MessageCell.onClick", 1f);
        // Claiming the first message adds 100 diamonds (5 + 100 = 105) and removes it on the
        // server, leaving one message whose reward is gold.
        Assert.Equal(105, Wealth.Instance.Diamond);
        Assert.Single(Me.Messages);
        Assert.Equal("Gold", MessageManager.Instance.Messages.Single().RewardResult.RewardType.ToString());
    }

    [Fact]
    public void B10_ACouponCodeRedeemsItsRewards()
    {
        // The code is stored in upper case; the player types it in lower case below, so the redeem
        // must still match it.
        m_server.State.Coupons["SPRING"] = new[] { new Reward { ItemType = "Diamond", ItemValue = 50 }, new Reward { ItemType = "Gem", ItemValue = 5 } }.ToList();
        EnterGame();
        Tap("GameUI.onClickSetting", 0.5f);
        Tap("SettingPopup.onClickCoupon", 0.5f);
        Open<CouponPopup>().m_input.value = "spring";
        // The first tap happens with no network reachability and must not redeem; the second, with
        // reachability restored, does.
        Application.internetReachability = NetworkReachability.NotReachable;
        Tap("CouponPopup.onClick");
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Tap("CouponPopup.onClick", 1.5f);

        // EnterGame was called without diamonds, so the 50 and 5 come entirely from the coupon.
        Assert.Equal(50, Wealth.Instance.Diamond);
        Assert.Equal(5, Wealth.Instance.Gem);
        Assert.Equal(PopupType.RewardPopup, PopupUI.popupStack.Last().popupType);
        Assert.Contains("SPRING", Me.UsedCoupons);
    }

    [Fact]
    public void H4_TheSaveIsBackedUpToTheServer()
    {
        // A fresh start through the intro and title gives the default 5000 gold, which the first
        // upload must carry.
        Player.Start();
        Tap("IntroUI.onClickSkip", 1f);
        Tap("TitleUI.onClick", 1f);
        Tap("GameUI.onClickSetting", 0.5f);
        Tap("SettingPopup.onClickSaveData", 0.5f);
        Tap("CommonYesNoPopup.OnClickOK", 1.5f);
        Assert.Contains("\"SAVE_GOLD_KEY\":\"5000\"", Me.Data);

        // With a backup now on the server, the second save shows a confirmation titled upload
        // before the new 7777 gold replaces it.
        EnterGame(gold: 7777);
        Tap("GameUI.onClickSetting", 0.5f);
        Tap("SettingPopup.onClickSaveData", 0.5f);
        Assert.Equal("upload", Open<CommonYesNoPopup>().m_titleLabel.text);
        Tap("CommonYesNoPopup.OnClickOK", 1.5f);

        Assert.Equal(LangPack.Get("SaveDataComplete"), Toast);
        Assert.Contains("\"SAVE_GOLD_KEY\":\"7777\"", Me.Data);
    }

    [Fact]
    public void H5_TheBackupIsRestoredAndTheGameGoesBackToTitleThenWaitsOutTheCooldown()
    {
        EnterGame(gold: 7777);
        TrackManager.Instance.SelectTrack(2);
        PlayerPrefs.SetFloat(Config.SAVE_GAIN_GOLD_PER_SEC, 12.5f);
        // The backup is taken after gold, track and gold-per-second are set, then 1000 gold is
        // added locally so only a real restore brings gold back to 7777.
        m_server.State.Players[Uid] = new GameServerStandIn.Player { Data = MRUtil.GetDataBackUp() };
        Wealth.Instance.AddGold(1000);
        Tap("GameUI.onClickSetting", 0.5f);
        Tap("SettingPopup.onClickLoadData", 0.5f);
        // Three seconds cover the download, the write of every save key and the return to the
        // Title scene.
        Tap("CommonYesNoPopup.OnClickOK", 3f);

        Assert.Equal("Title", SceneManager.ActiveSceneName);
        Assert.Equal("7777", PlayerPrefs.GetString(Config.SAVE_GOLD_KEY));
        Assert.Equal(12.5f, PlayerPrefs.GetFloat(Config.SAVE_GAIN_GOLD_PER_SEC, 0));
        // Entering the game from the title loads the restored save into Wealth and TrackManager.
        Tap("TitleUI.onClick", 1f);
        Assert.Equal(7777, Wealth.Instance.Gold);
        Assert.Equal(2, TrackManager.Instance.selectTrack.Data.id);

        Tap("GameUI.onClickSetting", 0.5f);
        // Right after a restore the load button stays disabled, and tapping it is refused while
        // the settings popup stays on top.
        Assert.False(Open<SettingPopup>().m_dataLoadButton.Enabled);
        Assert.EndsWith("is disabled", Refused("tap SettingPopup.onClickLoadData"));
        Assert.Equal(PopupType.SettingPopup, PopupUI.popupStack.Last().popupType);
    }

    [Fact]
    public void G1_ANewPvpPlayerPicksAFreeNicknameAndEntersThePvpScene()
    {
        // Another player already holds the nickname Taken, so choosing it must be refused by the
        // server.
        m_server.State.Players["someone-else"] = new GameServerStandIn.Player { Nickname = "Taken" };
        PlayerPrefs.SetString(Config.SAVE_PVP_TICKET_KEY, "0");
        // Zero tickets with the last use ten hours back must refill to the full 5/5 shown in the
        // lobby.
        PlayerPrefs.SetString(Config.SAVE_USE_PVP_TICKET_TIME_KEY, DateTime.Now.AddHours(-10).ToString());
        EnterPvpGame();
        Tap("GameUI.onClickPvp", 0.5f);
        Open<NicknamePopup>().m_input.value = "Taken";
        // The first tap runs with game services unavailable and the second with them back; both
        // with the taken name must end in the warning toast and no nickname on the server.
        NPBinding.GameServices.Available = false;
        Tap("NicknamePopup.onClick", 0.5f);
        NPBinding.GameServices.Available = true;
        Tap("NicknamePopup.onClick", 0.5f);
        Assert.Equal(LangPack.Get("WarningCreateNickname"), Toast);
        Assert.Null(Me.Nickname);

        Open<NicknamePopup>().m_input.value = "Racer";
        Tap("NicknamePopup.onClick", 1.5f);
        Assert.Equal("Racer", Me.Nickname);
        Assert.Equal(PopupType.PvpEnterPopup, PopupUI.popupStack.Single().popupType);
        Assert.Equal(1, PlayerPrefs.GetInt(Config.SAVE_PVP_ENTER_KEY));
        string lobby = Player.Command("show");
        Assert.Contains("PvpEnterPopup(Clone)/Nickname: Racer", lobby);
        Assert.Contains("PvpEnterPopup(Clone)/Trophy: " + Config.PVP_DEFAULT_TROPHY, lobby);
        Assert.Contains("PvpEnterPopup(Clone)/Ticket: 5/5", lobby);
        // The reset countdown reads hh:mm:ss, with a days prefix only when a day or more is left.
        Assert.Matches(@"PvpEnterPopup\(Clone\)/Reset: (\d+d )?\d\d:\d\d:\d\d", lobby);
        // the trophy and ticket counters hidden and shown again follow the score and a used ticket
        foreach (string counter in new[] { "Trophy", "Ticket" })
        {
            Open<PvpEnterPopup>().transform.Find(counter).gameObject.SetActive(false);
            Open<PvpEnterPopup>().transform.Find(counter).gameObject.SetActive(true);
        }
        // Raising the score by 20 and using one ticket must be reflected in the reshown counters
        // as trophy +20 and 4/5.
        PvpManager.PVP_SCORE = Config.PVP_DEFAULT_TROPHY + 20;
        Wealth.Instance.UsePvpTicket(1);
        lobby = Player.Command("show");
        Assert.Contains("PvpEnterPopup(Clone)/Trophy: " + (Config.PVP_DEFAULT_TROPHY + 20), lobby);
        Assert.Contains("PvpEnterPopup(Clone)/Ticket: 4/5", lobby);

        // Entering spends the wait loading PvpGameLayer, where the deck choice opens as the only
        // popup.
        Tap("PvpEnterPopup.onClickEnter", 2.5f);
        Assert.Equal("PvpGameLayer", SceneManager.ActiveSceneName);
        Assert.Equal(PopupType.PvpStartPopup, PopupUI.popupStack.Single().popupType);
    }

    [Fact]
    public void G2_APvpRaceAgainstAStoredPlayerIsWonOnTheTrackAndTheResultSaved()
    {
        // Clearing all players leaves Slowpoke as the only opponent the match search can find once
        // Racer is added.
        m_server.State.Players.Clear();
        // The opponent's PvpInfo holds a Cars object keyed "0" to "2", each the same car with ID
        // 1.
        string karts = "{\"Cars\":{" + string.Join(",", Enumerable.Range(0, 3).Select(i => "\"" + i + "\":{\"ID\":1,\"SlotIndex\":0,\"UniqueKey\":-1,\"StatGrade\":-1}")) + "}}";
        m_server.State.Players["slow"] = new GameServerStandIn.Player { Nickname = "Slowpoke", Score = 1050, PvpInfo = karts };
        PlayerPrefs.SetString(Config.SAVE_PVP_TICKET_KEY, "2");
        // Two tickets last used just now, so no refill applies and one start leaves exactly 1.
        PlayerPrefs.SetString(Config.SAVE_USE_PVP_TICKET_TIME_KEY, DateTime.Now.ToString());
        EnterPvpGame("Racer");
        Tap("GameUI.onClickPvp", 0.5f);
        Tap("PvpEnterPopup.onClickEnter", 2.5f);
        // Picking the three inventory cells fills the deck from the three rare cars, so the
        // uploaded PvpInfo contains car 13.
        for (int i = 0; i < 3; i++) Tap("PvpStartInventoryCell#" + i + ".onClick");
        Tap("PvpStartPopup.onClickStart", 1.5f);

        Assert.Equal("1", PlayerPrefs.GetString(Config.SAVE_PVP_TICKET_KEY));
        Assert.Contains("\"ID\":13", Me.PvpInfo);
        var layer = UnityEngine.Object.FindObjectOfType<PvpGameLayer>();
        Assert.Contains(layer.SelectTrackObject.ID, new[] { 7, 8, 9 });
        // Five seconds get past the countdown into play; the 60 further seconds let the race run
        // to its last lap.
        Frames.Run(5f);
        Assert.True(layer.isPlay);
        Frames.Run(60f);

        Assert.Equal(PopupType.PvpResultWinPopup, PopupUI.popupStack.Single().popupType);
        PvpPlayInfoUI mine = Open<PvpGameUI>().m_myPlayerInfoUI;
        Assert.Equal("Lap 9/9", mine.m_lapLabel.text);
        Assert.True(mine.m_carList[2].m_selectObject.activeSelf);
        Assert.True(mine.m_carList[1].m_extraObject.activeSelf);
        // The win is recorded on the server as score 1020 with a one-win streak, and PVP_SCORE
        // follows the server's value.
        Assert.Equal(1020, Me.Score);
        Assert.Equal(1, Me.WinningStreak);
        Assert.Equal(1020, PvpManager.PVP_SCORE);
        Assert.Equal(ConfigTable.PvpRewardNightmareTeamBadgeWin, Wealth.Instance.GetTeamBadge(Config.CONST_NIGHTMARE_TEAM_ID));

        Tap("PvpResultWinPopup.onClickExit", 3f);
        Assert.Equal("Game", SceneManager.ActiveSceneName);
    }

    [Fact]
    public void G3_TheWeeklyRankingRewardIsClaimedOnEnteringPvpAndTheScoreStartsOver()
    {
        // A player with 1020 points is settled into the weekly ranking on the server, and an
        // unrelated gold mail is sent so the mailbox badge lights.
        m_server.State.Players[Uid] = new GameServerStandIn.Player { Nickname = "Racer", Score = 1020 };
        m_server.Settle();
        m_server.Send(Me, new Mail { Text = { "Hi" }, ItemType = "Gold", ItemValue = 1 });
        // Passing null keeps the seeded server record, score and settlement included.
        EnterPvpGame(null, diamonds: 5);
        Tap("GameUI.onClickPvp", 0.5f);
        Assert.True(BadgeManager.Instance.m_messageBadgeObject.activeSelf);
        Tap("PvpEnterPopup.onClickEnter", 2.5f);

        var popup = Open<PvpRankingRewardPopup>();
        // Claiming the rank 3 reward on entry adds 80 diamonds (5 to 85) and 120 team badges for
        // team 5 directly, with no team-badge mail left on the server.
        Assert.Equal("3", popup.m_myRankUI.m_valueLabel.text);
        Assert.Equal(85, Wealth.Instance.Diamond);
        Assert.Equal(120, Wealth.Instance.GetTeamBadge(5));
        Assert.DoesNotContain(Me.Messages, m => m.ItemType == "TeamBadge");
        Tap("PvpRankingRewardPopup.OnClickOK", 1.5f);
        // Confirming the reward popup starts the new week from the default trophy score.
        Assert.Equal(Config.PVP_DEFAULT_TROPHY, PvpManager.PVP_SCORE);
    }

    [Fact]
    public void G4_TheRankingListsThePlayersAndShowsAnotherPlayersDeck()
    {
        EnterPvpGame("Racer");
        Tap("GameUI.onClickPvp", 0.5f);
        Tap("PvpEnterPopup.onClickRanking", 0.5f);
        Assert.Equal(4, PvpManager.Instance.Ranking.Count);
        Assert.Equal("Racer", Open<PvpRankingPopup>().m_myRankCell.m_rankUI.m_nickNameLabel.text);

        Tap("PvpRankingCell#1.onClick", 0.5f);
        var info = Open<PvpUserInfoPopup>();
        Assert.Equal("NightmareBot", info.m_rankUI.m_nickNameLabel.text);
        // The second cell belongs to NightmareBot, whose deck holds cars 62, 67 and 72 in this
        // order.
        Assert.Equal(new[] { 62, 67, 72 }, info.m_deckCarUIs.Select(c => c.Car.Data.id));
    }

    [Fact]
    public void WithoutTheServerTheTitleLetsThePlayerInAndTheBackupFails()
    {
        // The server is stopped first, so the newer minimum version set afterwards never reaches
        // the game and the title lets the player in.
        m_server.Dispose();
        m_server.State.AndroidEnableVersion = "9.9.9";
        Player.Start("Title");
        Frames.Run(0.5f);
        Tap("TitleUI.onClick", 1f);
        Assert.Equal("Game", SceneManager.ActiveSceneName);

        Tap("GameUI.onClickSetting", 0.5f);
        Tap("SettingPopup.onClickSaveData", 0.5f);
        Tap("CommonYesNoPopup.OnClickOK", 1.5f);
        // With no server to answer, the upload ends in the connection-failure toast.
        Assert.Equal("서버와 연결 상태를 확인해주세요.", Toast);

        bool? found = null;
        // The callback should report failure; if it never runs, found stays null and ?? true makes
        // the assertion fail.
        MRUtil.PvpFindEnemy(1000, true, (ok, enemy) => found = ok);
        Frames.Run(0.5f);
        Assert.False(found ?? true);
    }

    [Fact]
    public void TheServerRefusesUnknownOrUsedCouponsAndARestoreWithoutBackupChangesNothing()
    {
        // Starting at 5 diamonds, one WELCOME redeem adds 100, so 105 is also the count after the
        // refused reuse.
        EnterGame(diamonds: 5);
        Tap("GameUI.onClickSetting", 0.5f);
        Tap("SettingPopup.onClickCoupon", 0.5f);
        Open<CouponPopup>().m_input.value = "NOSUCHCODE";
        Tap("CouponPopup.onClick", 0.5f);
        // An unknown code and a reused code each show their own error toast from the server's 404
        // and 409 answers.
        Assert.Equal(LangPack.Get("CouponError_404"), Toast);
        Open<CouponPopup>().m_input.value = "WELCOME";
        Tap("CouponPopup.onClick", 1.5f);
        Tap("RewardPopup.OnClickOK", 1.5f);
        Tap("SettingPopup.onClickCoupon", 0.5f);
        Open<CouponPopup>().m_input.value = "WELCOME";
        Tap("CouponPopup.onClick", 0.5f);
        Assert.Equal(LangPack.Get("CouponError_409"), Toast);
        Assert.Equal(105, Wealth.Instance.Diamond);

        Tap("CouponPopup.OnClickCancel", 1.5f);
        Tap("SettingPopup.onClickLoadData", 0.5f);
        // With no backup on the server the restore changes nothing: the game stays in the Game
        // scene and ValidAD for the data-load id still returns true afterwards.
        Tap("CommonYesNoPopup.OnClickOK", 3f);
        Assert.Equal("Game", SceneManager.ActiveSceneName);
        Assert.True(DestoryTimeStorageManager.Instance.ValidAD(Config.AD_DESTORY_STORAGE_DATA_LOAD_ID));
    }

    [Fact]
    public void PvpRefusesSlangNicknamesTheSundayMaintenanceWindowShortDecksScoresWithoutOpponentsAndRefusedStartsAndResults()
    {
        EnterPvpGame();
        Tap("GameUI.onClickPvp", 0.5f);
        // A name containing slang is refused the same way as a taken one, with no nickname stored.
        Open<NicknamePopup>().m_input.value = "bastard99";
        Tap("NicknamePopup.onClick", 0.5f);
        Assert.Equal(LangPack.Get("WarningCreateNickname"), Toast);
        Assert.Null(Me.Nickname);

        Open<NicknamePopup>().m_input.value = "Racer";
        Tap("NicknamePopup.onClick", 1.5f);
        // A Sunday afternoon server time, in UTC, that the game treats as the maintenance window:
        // entering shows a warning and stays in Game.
        m_server.State.ServerTime = new DateTimeOffset(2026, 12, 13, 14, 45, 0, TimeSpan.Zero).ToUnixTimeSeconds();
        Tap("PvpEnterPopup.onClickEnter", 0.5f);
        Assert.Equal(PopupType.WarningPopup, PopupUI.popupStack.Last().popupType);
        Assert.Equal("Game", SceneManager.ActiveSceneName);

        // Resetting ServerTime to 0 ends the window for the rest of the test.
        m_server.State.ServerTime = 0;
        Tap("WarningPopup.OnClickOK", 1.5f);
        Tap("PvpEnterPopup.onClickEnter", 2.5f);
        Tap("PvpStartInventoryCell#0.onClick");
        Tap("PvpStartInventoryCell#1.onClick");
        // A deck of two cars is refused before any upload, so the server still has no PvpInfo.
        Tap("PvpStartPopup.onClickStart", 0.5f);
        Assert.Null(Me.PvpInfo);

        // No stored player is near 5000 points, so the match search fails with its toast, the deck
        // popup stays and the server is never told a race is playing.
        PvpManager.PVP_SCORE = 5000;
        Tap("PvpStartInventoryCell#2.onClick");
        Tap("PvpStartPopup.onClickStart", 0.5f);
        Assert.Equal(LangPack.Get("PvpFindEnemyFailDesc"), Toast);
        Assert.Equal(PopupType.PvpStartPopup, PopupUI.popupStack.Single().popupType);
        Assert.False(Me.Playing);

        // the server refuses the start after the ticket was taken, then the result after the race
        PvpManager.PVP_SCORE = 1000;
        // The ticket count is kept to prove a refused start gives back the ticket it took.
        long tickets = Wealth.Instance.PvpTicket;
        Tap("PvpStartPopup.onClickStart");
        // One frame lets the start request go out; clearing PvpInfo under a lock on State then
        // makes the server refuse the start.
        Frames.Step();
        lock (m_server.State) Me.PvpInfo = null;
        Frames.Run(1f);
        Assert.Equal(LangPack.Get("ServerConnectFail"), Toast);
        Assert.Equal(tickets, Wealth.Instance.PvpTicket);
        Tap("PvpStartPopup.onClickStart", 5f);
        // Clearing Playing during the race makes the server refuse the result, and the game must
        // fall back to the deck popup.
        lock (m_server.State) Me.Playing = false;
        Frames.Run(60f);
        Assert.Equal(PopupType.PvpStartPopup, PopupUI.popupStack.Single().popupType);
    }
}
