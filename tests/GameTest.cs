using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test gets a fresh PlayerPrefs folder and an empty engine.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Each test gets its own temporary folder, deleted in Dispose.
    /// </summary>
    readonly string m_prefsFolder = Directory.CreateTempSubdirectory("prefs").FullName;

    protected GameTest()
    {
        Frames.Reset();
        PlayerPrefs.Folder = m_prefsFolder;
        // car boxes an earlier test left in memory would take a new user's first slot (cars load before boxes)
        DH_Singleton<CarBoxManager>.Instance.LoadCarBoxData();
    }

    // A returning player who has seen today's popups enters the Game scene; gold, diamonds and gems as given.
    protected static void EnterGame(long gold = 5000, long diamonds = 0, long gems = 0)
    {
        // Today's date marks the daily attendance, banner and service popups as already seen, so
        // no popup opens on entry.
        string today = DateTime.Now.ToString();
        PlayerPrefs.SetInt(Config.SAVE_FIRST_ENTER_GAME_KEY, 1);
        PlayerPrefs.SetInt(Config.DATA_SAVE_LOAD_INFO_POPUP_COUNT, 5);
        PlayerPrefs.SetString(Config.SAVE_ATTENDANCE_KEY, today);
        PlayerPrefs.SetString(MRUser.OPEN_CROSS_BANNER_TIME_KEY, today);
        PlayerPrefs.SetString(MRUser.OPEN_SERVICE_END_TIME_KEY, today);
        // Gold, diamonds and gems are stored as strings.
        PlayerPrefs.SetString(Config.SAVE_GOLD_KEY, gold.ToString());
        PlayerPrefs.SetString(Config.SAVE_CASH_KEY, diamonds.ToString());
        PlayerPrefs.SetString(Config.SAVE_GEM_KEY, gems.ToString());
        Player.Start("Game");
        Frames.Run(1f);
    }

    // The message of a typed line that the player refuses (e.g. a tap on a hidden or disabled button).
    protected static string Refused(string line) => Assert.Throws<ArgumentException>(() => Player.Command(line)).Message;

    public void Dispose()
    {
        Frames.Reset();
        Directory.Delete(m_prefsFolder, true);
    }
}
