/*
 * Plays a new user's first launch, skipping the intro and tapping the title into the Game scene.
 * It checks the start it leaves: 5000 gold, car 1 saved in slot 0 and shown in normal garage slot
 * 0, track 1 selected, and DataSaveLoadInfoPopup first on the stack. A second Player.Start opens
 * at Title without the intro, and one tap there returns to Game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void ANewUserTapsFromIntroToTheGameAndFindsTheFirstCarAndTheFirstPopupThenStartsAtTitle()
    {
        Player.Start();
        Player.Command("tap IntroUI.onClickSkip");
        Player.Command("wait 1");
        Player.Command("tap TitleUI.onClick");
        Player.Command("wait 1");

        Assert.Equal("Game", SceneManager.ActiveSceneName);
        Assert.Equal(5000, Wealth.Instance.Gold);
        Assert.Contains("\"ID\":1,\"SlotIndex\":0", PlayerPrefs.GetString(Config.SAVE_CAR_KEY));
        Assert.Equal(1, GarageUI.Instance.GetCarSlot(GarageType.Normal, 0, 0).car.Data.id);
        Assert.Equal(1, TrackManager.Instance.selectTrack.Data.id);
        Assert.Equal(PopupType.DataSaveLoadInfoPopup, PopupUI.popupStack[0].popupType);
        Assert.Contains("popups: DataSaveLoadInfoPopup", Player.Command("show"));

        Player.Start();
        Assert.Equal("Title", SceneManager.ActiveSceneName);
        Player.Command("wait 1");
        Player.Command("tap TitleUI.onClick");
        Player.Command("wait 1");
        Assert.Equal("Game", SceneManager.ActiveSceneName);
    }
}
