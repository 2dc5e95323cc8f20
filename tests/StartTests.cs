/*
 * Checks the way from launch to the menu: save keys loaded by a later Start, the start screen's
 * tap delay, guest login, the version check, the escape-to-quit prompt, the settings and event
 * tracking. TestGame's constructor takes the JSON that the version check answers with; with none
 * given, no update is offered. Lines printed by the device and the server are matched with
 * Printed.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The start: save loaded, start screen, login, update check, menu, settings, tracking.</summary>
public class StartTests
{
    private const string Start = "GameView/Canvas/StartScreen";

    [Fact]
    public void SavedProgressLoadsAndATapAfterTheDelayEntersTheMenu()
    {
        using var game = new TestGame().Start();
        PlayerPrefs.SetInt("CyberCatBestScore", 7);
        PlayerPrefs.SetInt("CyberCatGoldCoin", 30);
        // Keys written after one Start are loaded by the next.
        game.Start();
        Assert.Equal(GameStateEnum.screen, game.Ctr.gameState);
        // A tap right after the start is ignored; after 0.3 seconds a tap enters the menu, which
        // shows the loaded best and coins.
        game.Run("click " + Start);
        Assert.Equal(GameStateEnum.screen, game.Ctr.gameState);
        game.Run("wait 0.3", "click " + Start);
        Assert.Equal(GameStateEnum.MENU, game.Ctr.gameState);
        Assert.Equal("7", game.View.menuBestScore.text);
        Assert.Equal("30", game.View.mainGoldCoinTxt.text);
    }

    [Fact]
    public void GuestLoginKeepsTheServersIdsOnceAndAWrongSignKeepsNone()
    {
        using var game = new TestGame().Start();
        // The first start registers and logs in as a guest, and within 0.1 seconds the server's
        // open_uid, starting with "o", and uid are kept.
        Assert.Contains(Tracking.Instance.recorded, r => r.StartsWith("register "));
        Assert.Contains(Tracking.Instance.recorded, r => r.StartsWith("login "));
        game.Run("wait 0.1");
        string openUid = PlayerPrefs.GetString("open_uid");
        Assert.StartsWith("o", openUid);
        Assert.NotEqual("", PlayerPrefs.GetString("uid"));

        // A second start with the ids stored doesn't log in again.
        game.Start();
        Assert.DoesNotContain(Tracking.Instance.recorded, r => r.StartsWith("login "));
        Assert.False(game.Printed("open_uid"));

        // With the ids removed and the static AppSecret changed, the signed login is refused with
        // status 1001 and no id is kept; finally restores the secret for later tests.
        PlayerPrefs.DeleteKey("open_uid");
        PlayerPrefs.DeleteKey("uid");
        string secret = GlobalData.AppSecret;
        GlobalData.AppSecret = "not the server's secret";
        try
        {
            SingletonBaseMono<LoginManager>.Instance.StartLogin();
            game.Run("wait 0.1");
        }
        finally { GlobalData.AppSecret = secret; }
        Assert.True(game.Printed("\"status\":1001"));
        Assert.False(PlayerPrefs.HasKey("open_uid"));
        Assert.False(PlayerPrefs.HasKey("uid"));
    }

    [Fact]
    public void ANewerVersionShowsAMessageBoxWhoseOkOpensTheLinkAndCancelCloses()
    {
        // The answer's Title, Text and ButtonText fill the message box, and OK opens the Link and
        // closes the box.
        using var game = new TestGame("{\"NewestVersionCode\":2,\"Title\":\"v2\",\"Text\":\"Better cats\",\"ButtonText\":\"Get it\",\"Link\":\"http://localhost/v2\"}").Start();
        game.Run("wait 0.1");
        Assert.Equal("v2", game.Find("uiMessageBox/root/title").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("Better cats", game.Find("uiMessageBox/root/content").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("Get it", game.Find("uiMessageBox/root/btnOk/Text").GetComponent<UnityEngine.UI.Text>().text);
        game.Run("click uiMessageBox/root/btnOk");
        Assert.True(game.Printed("open url: http://localhost/v2"));
        Assert.False(game.Find("uiMessageBox/root").activeSelf);

        // On the next start, the close button dismisses the box without opening the link, and the
        // start screen then leads to the menu.
        game.Start();
        game.Run("wait 0.3", "click uiMessageBox/root/btnClose");
        Assert.False(game.Find("uiMessageBox/root").activeSelf);
        Assert.False(game.Printed("open url"));
        game.Run("click " + Start);
        Assert.Equal(GameStateEnum.MENU, game.Ctr.gameState);
    }

    [Fact]
    public void AForcedUpdateKeepsTheStartScreenAndAnApkUpdateDownloads()
    {
        // ForceFlag 1 keeps the start screen from leading on and hides the close button, and with
        // UpType apk, OK downloads the file.
        using var game = new TestGame("{\"NewestVersionCode\":2,\"ForceFlag\":1,\"UpType\":\"apk\",\"Link\":\"http://localhost/v2.apk\"}").Start();
        game.Run("wait 0.5", "click " + Start);
        Assert.Equal(GameStateEnum.screen, game.Ctr.gameState);
        Assert.False(game.Find("uiMessageBox/root/btnClose").activeSelf);
        game.Run("click uiMessageBox/root/btnOk");
        Assert.True(game.Printed("device: download apk http://localhost/v2.apk"));
    }

    [Fact]
    public void NoNewerVersionShowsNothing()
    {
        using var game = new TestGame().Start();
        game.Run("wait 0.5");
        Assert.False(game.Find("uiMessageBox/root").activeSelf);
        Assert.Null(MsgBoxControl.Instance.GetHead());
    }

    [Fact]
    public void EscapeTwiceWithinASecondQuitsUnlessThePanelIsOpen()
    {
        using var game = new TestGame().StartToMenu();
        // While the settings panel is open, escape shows no quit prompt.
        game.Run("click GameView/Canvas/MenuView/Setting", "key escape");
        Assert.False(game.Ctr.adsWrongPanel.activeSelf);
        // Once the panel is clicked away, escape shows the prompt; an escape 1.2 seconds later is
        // too late to quit, and one 0.5 seconds after that quits.
        game.Run("click GameView/Canvas/MenuView/SettingPanel", "key escape");
        Assert.Equal("再次点击退出", game.Ctr.adsTxt.text);
        Assert.True(game.Ctr.adsWrongPanel.activeSelf);
        game.Run("wait 1.2", "key escape");
        Assert.False(game.Host.Quit);
        game.Run("wait 0.5", "key escape");
        Assert.True(game.Host.Quit);
    }

    [Fact]
    public void SettingsTogglesAreKeptAndCreditTapsSetAndClearTheCheatKey()
    {
        using var game = new TestGame().StartToMenu();
        // Music off disables and stops the music source, and effect off makes OneShotSound play
        // nothing.
        game.Run("click GameView/Canvas/MenuView/Setting", "toggle GameView/Canvas/MenuView/SettingPanel/IMG/Music off");
        Assert.False(AudioManager.Instance.musicOn);
        Assert.False(AudioManager.Instance.mainAudio.enabled);
        Assert.False(AudioManager.Instance.mainAudio.isPlaying);
        game.Run("toggle GameView/Canvas/MenuView/SettingPanel/IMG/Effect off");
        Assert.False(AudioManager.Instance.effectOn);
        AudioManager.Instance.OneShotSound(AudioManager.Instance.getItem);
        Assert.Null(AudioManager.Instance.shortAudio.lastOneShot);
        // Tapping the credit 51 times sets the cheat key.
        for (int i = 0; i < 51; i++) game.Run("click GameView/Canvas/MenuView/SettingPanel/CreditBG/IMG");
        Assert.True(PlayerPrefs.HasKey("CyberCatCheat"));

        // On the next start the toggles, the effect setting and the cheat panel come back from the
        // save; 20 taps leave the key, and the 21st removes it.
        game.StartToMenu();
        Assert.False(game.View.musicTog.isOn);
        Assert.False(game.View.effectTog.isOn);
        Assert.False(AudioManager.Instance.effectOn);
        Assert.True(game.View.cheatPanel.gameObject.activeSelf);
        game.Run("click GameView/Canvas/MenuView/Setting");
        for (int i = 0; i < 20; i++) game.Run("click GameView/Canvas/MenuView/SettingPanel/CreditBG/IMG");
        Assert.True(PlayerPrefs.HasKey("CyberCatCheat"));
        game.Run("click GameView/Canvas/MenuView/SettingPanel/CreditBG/IMG");
        Assert.False(PlayerPrefs.HasKey("CyberCatCheat"));
    }

    [Fact]
    public void ASecondStartLoadsTheSaveAndANewDayResetsTheDailyCounters()
    {
        using var game = new TestGame().Start();
        PlayerPrefs.SetInt("CyberCatGoldCoin", 55);
        PlayerPrefs.SetInt("CyberCatSkinIDOnUSe", 5);
        PlayerPrefs.SetInt("CyberCatTodayBestScore", 9);
        PlayerPrefs.SetInt("CyberCatTodayWheel", 4);
        game.Start();
        Assert.Equal(55, game.Ctr.data.PlayerHaveGoldCoin);
        Assert.Equal(5, game.Ctr.data.currentSkinIDOnUse);
        Assert.Equal(9, game.Ctr.data.todayBestScore);
        Assert.Equal(4, game.Ctr.data.todayWheelBetInt);

        // Moving CybeCatDate to yesterday makes the next start a new day: today's best and the
        // wheel count reset to 0, while the coins stay.
        PlayerPrefs.SetInt("CybeCatDate", int.Parse(DateTime.Today.AddDays(-1).ToString("yyyyMMdd")));
        game.Start();
        Assert.Equal(55, game.Ctr.data.PlayerHaveGoldCoin);
        Assert.Equal(0, game.Ctr.data.todayBestScore);
        Assert.Equal(0, game.Ctr.data.todayWheelBetInt);
    }

    [Fact]
    public void EachTrackedEventReachesTheAnalyticsAndTheActivity()
    {
        using var game = new TestGame().StartToMenu();
        // One tracked event lands both in Tracking's record and in the device's trackEvent output.
        Assert.Contains("event page_view_home", Tracking.Instance.recorded);
        Assert.True(game.Printed("device: trackEvent page_view_home"));
        Assert.True(game.Printed("device: trackEvent page_click_start"));
    }
}
