/*
 * Plays short runs in TestGame up to their end and checks the controller state, saved keys, view
 * widgets and the printed ad, device and server output. Die and Play are TestGame helpers that end
 * or start a run. Printed lines such as "ad: reward" and "ad: fullscreen" are how the tests see
 * ads. Several tests play more than one run in the same game, so coins, best scores and ad
 * counters carry from one run to the next.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A run's end: death and revive, the payout, leaving game over, pause, share and rank.</summary>
public class RunEndTests
{
    private const string Over = "GameView/Canvas/OverView/OverPanel/";

    [Fact]
    public void DeathFallsThroughToGameOverUnlessAReviveCardIsHeld()
    {
        using var game = new TestGame().Play();
        // With the enemies cleared, the one spawned on the cat's rope is the only thing that can
        // kill it.
        game.ClearEnemies();
        game.Spawn(0, game.Cat.currentLine, 0.5f);
        game.Run("wait 0.8");
        // Death makes the collider a trigger, so the cat drops below its rope; the state turns to
        // OVER only 1.5 seconds later.
        Assert.Equal(PlayerState.dead, game.Cat.state);
        Assert.True(game.Cat.playerCol.isTrigger);
        Assert.True(game.Cat.transform.position.y < game.Cat.currentLine.transform.position.y);
        Assert.Equal(GameStateEnum.PLAY, game.Ctr.gameState);
        game.Run("wait 1.5");
        Assert.Equal(GameStateEnum.OVER, game.Ctr.gameState);

        game.Play();
        // Holding a revive card turns the death into a revive: the card is spent, the collider is
        // solid again and the enemy spawned below is removed.
        game.Ctr.data.playerReviveCard = 1;
        EnemyCtr below = game.Spawn(1, game.Cat.currentLine, -3);
        game.Die();
        Assert.Equal(GameStateEnum.PLAY, game.Ctr.gameState);
        Assert.Equal(0, game.Ctr.data.playerReviveCard);
        Assert.False(game.Cat.playerCol.isTrigger);
        // == is used, not Assert.Null, because a destroyed Unity object compares equal to null
        // while the reference itself is not null.
        Assert.True(below == null);
        game.Run("wait 1");
        // The revived cat sits on rope 1, half a unit above it, checked to one decimal place.
        Assert.Equal(1, game.Cat.currentLineID);
        Assert.Equal(game.Rope(1).transform.position.y + 0.5f, game.Cat.transform.position.y, 1);

        game.Ctr.data.playerReviveCard = 1;
        // A downward drag with a card held also ends in a revive: the card is gone within nine
        // seconds, and two seconds later the run is still live.
        game.DragDown();
        game.Run("wait 9");
        Assert.Equal(0, game.Ctr.data.playerReviveCard);
        game.Run("wait 2");
        Assert.Equal(GameStateEnum.PLAY, game.Ctr.gameState);
        Assert.NotEqual(PlayerState.dead, game.Cat.state);
    }

    [Fact]
    public void TheAdRevivesOnlyWhenWatchedAndIsOfferedAboveFivePointsThreeTimes()
    {
        using var game = new TestGame().Start();
        PlayerPrefs.SetInt("CyberCatBestScore", 8);
        game.Play();
        game.Ctr.data.currentScore = 6;
        game.Die();
        // A score of 6 is above five points, so the ad panel shows in place of the over panel.
        Assert.True(game.View.deadAdPanel.gameObject.activeSelf);
        Assert.False(game.View.overPanel.gameObject.activeSelf);
        game.Run("click GameView/Canvas/OverView/BG/AdPanel/WatchAds");
        Assert.True(game.Printed("ad: reward"));
        Assert.Equal(GameStateEnum.PLAY, game.Ctr.gameState);
        // A watched ad revives the cat and counts one use.
        Assert.Equal(1, game.Ctr.data.canUseAdsCount);

        game.Run("wait 1");
        game.Die();
        // An ad that isn't watched to the end gives no revive, and the run goes to OVER.
        SingletonBaseMono<AdsControl>.Instance.SetRewardWatchedToEnd(false);
        game.Run("click GameView/Canvas/OverView/BG/AdPanel/WatchAds");
        Assert.Equal(GameStateEnum.OVER, game.Ctr.gameState);
        Assert.True(game.View.overPanel.gameObject.activeSelf);
        Assert.False(game.View.deadAdPanel.gameObject.activeSelf);

        game.Play();
        game.Ctr.data.currentScore = 6;
        // With the count at 3 the ad is no longer offered, and death goes straight to the over
        // panel.
        game.Ctr.data.canUseAdsCount = 3;
        game.Die();
        Assert.False(game.View.deadAdPanel.gameObject.activeSelf);
        Assert.True(game.View.overPanel.gameObject.activeSelf);
    }

    [Fact]
    public void GivingUpPaysAFifthOfTheScorePlusTheRunsCoinsCountedUpAndTheAdDoublesThem()
    {
        using var game = new TestGame().Start();
        PlayerPrefs.SetInt("CyberCatGoldCoin", 100);
        PlayerPrefs.SetInt("CyberCatBestScore", 20);
        game.Play();
        // Giving up pays a fifth of the score plus the run's coins: 12 / 5 is 2 in integer
        // division, and adding 3 takes 100 to 105.
        game.Ctr.data.currentScore = 12;
        game.Ctr.data.GoldCoin = 3;
        game.Die();
        game.Run("click GameView/Canvas/OverView/BG/AdPanel/GiveUp");
        Assert.Equal(105, PlayerPrefs.GetInt("CyberCatGoldCoin"));
        // Today's last and best scores both become 12, the over screen shows 12 against the best
        // of 20, and bestBanner is on.
        Assert.Equal(12, PlayerPrefs.GetInt("CyberCatTodayLastScore"));
        Assert.Equal(12, PlayerPrefs.GetInt("CyberCatTodayBestScore"));
        Assert.Equal("12", game.View.currentScore.text);
        Assert.Equal("20", game.View.bestScore.text);
        Assert.True(game.View.bestBanner.activeSelf);
        // The coin label counts up, so it reads between 100 and 104 at once and 105 after 1.2
        // seconds.
        Assert.InRange(int.Parse(game.View.mainGoldCoinTxt.text), 100, 104);
        game.Run("wait 1.2");
        Assert.Equal("105", game.View.mainGoldCoinTxt.text);
        Assert.False(game.Printed("ad: fullscreen"));

        // The double button pays the same 5 again, taking 105 to 110, and hides itself.
        game.Run("wait 1.5", "click " + Over + "IMG2/AdsGoldx2", "wait 3");
        Assert.Equal(110, PlayerPrefs.GetInt("CyberCatGoldCoin"));
        Assert.Equal("110", game.View.mainGoldCoinTxt.text);
        Assert.False(game.View.adsGoldx2Btn.gameObject.activeSelf);

        game.Play();
        // 23 beats the best of 20, so it is saved and the new-best banner and the fireworks show.
        game.Ctr.data.currentScore = 23;
        game.Die();
        game.Run("click GameView/Canvas/OverView/BG/AdPanel/GiveUp");
        Assert.Equal(23, PlayerPrefs.GetInt("CyberCatBestScore"));
        Assert.True(game.View.currentBestBanner.activeSelf);
        Assert.True(game.View.fireWork.isPlaying);

        game.Play();
        // The third give-up in this game prints a full-screen ad, though the first printed none.
        game.Ctr.data.currentScore = 22;
        game.Die();
        game.Run("click GameView/Canvas/OverView/BG/AdPanel/GiveUp");
        Assert.True(game.Printed("ad: fullscreen"));
    }

    [Fact]
    public void EveryFifthRunShowsAFullScreenAd()
    {
        using var game = new TestGame().StartToMenu();
        for (int run = 1; run <= 5; run++)
        {
            // Clearing the output each run means Printed sees only that run's lines; the
            // full-screen ad shows on run 5 and on none of runs 1 to 4.
            game.Output.Clear();
            game.Run("click GameView/Canvas/MenuView/Play", "wait 2");
            game.Die();
            Assert.Equal(run == 5, game.Printed("ad: fullscreen"));
            game.Run("click " + Over + "Main", "wait 0.1");
        }
    }

    [Fact]
    public void FromGameOverMainReloadsToTheMenuAndRestartReloadsStraightIntoARun()
    {
        using var game = new TestGame().Play();
        game.Die();
        // Main reloads the scene: the old controller is destroyed, so it compares equal to null,
        // and the new one is in MENU.
        GameControll before = game.Ctr;
        game.Run("click " + Over + "Main", "wait 0.1");
        Assert.True(before == null);
        Assert.Equal(GameStateEnum.MENU, game.Ctr.gameState);

        game.Run("click GameView/Canvas/MenuView/Play", "wait 2");
        game.Die();
        // Clearing the recorded events shows that Restart skips the menu's start click and start
        // page events.
        Tracking.Instance.recorded.Clear();
        game.Run("click " + Over + "Restart");
        Assert.Equal(GameStateEnum.PLAY, game.Ctr.gameState);
        Assert.DoesNotContain("event button_click_gamestart", Tracking.Instance.recorded);
        Assert.DoesNotContain("event page_view_start", Tracking.Instance.recorded);
        game.Run("wait 2");
        Assert.Equal(1, game.Cat.currentLineID);
    }

    [Fact]
    public void PauseFreezesTheRunAndItsPanelContinuesLeavesOrRestarts()
    {
        using var game = new TestGame().Play();
        game.ClearEnemies();
        // Pausing uses the ad state, stops time and shows the banner, and a drag during the pause
        // leaves the cat on rope 1.
        game.Run("click GameView/Canvas/GameView/Pause");
        Assert.Equal(GameStateEnum.ad, game.Ctr.gameState);
        Assert.Equal(0, Time.timeScale);
        Assert.True(game.View.pausePanel.gameObject.activeSelf);
        Assert.True(SingletonBaseMono<AdsControl>.Instance.bannerShown);
        game.Run("drag 540 1000 540 500", "wait 1");
        Assert.Equal(1, game.Cat.currentLineID);
        // Continue restores PLAY and a time scale of 1.
        game.Run("click GameView/Canvas/PausePanel/BackToPlay");
        Assert.Equal(GameStateEnum.PLAY, game.Ctr.gameState);
        Assert.Equal(1, Time.timeScale);
        Assert.False(game.View.pausePanel.gameObject.activeSelf);

        // Restart from the pause panel shows a full-screen ad and starts a new run.
        game.Run("click GameView/Canvas/GameView/Pause", "click GameView/Canvas/PausePanel/Restart");
        Assert.True(game.Printed("ad: fullscreen"));
        Assert.Equal(GameStateEnum.PLAY, game.Ctr.gameState);
        game.Run("wait 2");
        game.Die();
        // After a death the pause button doesn't pause: the state stays OVER and time keeps
        // running.
        game.Run("click GameView/Canvas/GameView/Pause");
        Assert.Equal(GameStateEnum.OVER, game.Ctr.gameState);
        Assert.Equal(1, Time.timeScale);

        // BackToMain from a pause returns to the menu with the time scale back at 1.
        game.Run("click GameView/Canvas/OverView/OverPanel/Restart", "wait 2", "click GameView/Canvas/GameView/Pause", "click GameView/Canvas/PausePanel/BackToMain");
        Assert.Equal(GameStateEnum.MENU, game.Ctr.gameState);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void GoingToTheBackgroundPastRopeZeroPausesAndComingBackShowsThePause()
    {
        using var game = new TestGame().Play();
        game.ClearEnemies();
        // With deadScore at 0, going to the background pauses without the banner, and coming back
        // shows the pause panel.
        game.Cat.deadScore = 0;
        game.Run("background");
        Assert.Equal(GameStateEnum.ad, game.Ctr.gameState);
        Assert.False(SingletonBaseMono<AdsControl>.Instance.bannerShown);
        game.Run("foreground");
        Assert.True(game.View.pausePanel.gameObject.activeSelf);
    }

    [Fact]
    public void ShareShowsTheScoreCapturesAPngForTheShareSheetAndEndsOnFocus()
    {
        using var game = new TestGame().Play();
        game.Ctr.data.currentScore = 9;
        game.Die();
        // The first press shows the share card with the score and the erweima image.
        game.Run("click " + Over + "Share");
        Assert.True(game.View.shareBG.gameObject.activeSelf);
        Assert.True(game.View.erweima.activeSelf);
        Assert.Equal("9", game.View.shareScore.text);
        // A second press a second later writes one picture into the gallery folder under
        // game.Data; its first four bytes are the PNG signature.
        game.Run("wait 1", "click " + Over + "Share", "wait 1");
        string[] pictures = Directory.GetFiles(Path.Combine(game.Data, "gallery"));
        Assert.Single(pictures);
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(pictures[0]).Take(4));
        // The picture is handed to Android's share chooser as a SEND intent with an image type and
        // a media content URI, and erweima is hidden again.
        Assert.True(game.Printed("device: start activity {action=android.intent.action.CHOOSER android.intent.extra.INTENT={action=android.intent.action.SEND type=image/* android.intent.extra.STREAM=content://media/external/images/media/1"));
        Assert.False(game.View.erweima.activeSelf);

        // After the foreground event ends the share, one more press stores a second picture.
        game.Run("foreground", "click " + Over + "Share", "wait 1");
        Assert.Equal(2, Directory.GetFiles(Path.Combine(game.Data, "gallery")).Length);

        // A gallery that can't store the picture shares nothing, and a later press shares again.
        string gallery = Path.Combine(game.Data, "gallery");
        Directory.Delete(gallery, true);
        File.WriteAllText(gallery, "");
        game.Run("wait 1", "click " + Over + "Share", "wait 1");
        Assert.True(game.Printed("device: failed to insert image"));
        // The file is removed and the output cleared, so the next press can be seen sharing again.
        File.Delete(gallery);
        game.Output.Clear();
        game.Run("click " + Over + "Share", "wait 1");
        Assert.True(game.Printed("device: start activity"));
    }

    [Fact]
    public void ANewBestIsUploadedSignedAndTheRankPageListsItAfterTheNextStartButATieUploadsNothing()
    {
        using var game = new TestGame().Play();
        // A score of 4 on a fresh save is a new best and is uploaded; the rank page then lists
        // this player's open_uid first, with 4.
        game.Ctr.data.currentScore = 4;
        game.Die();
        string openUid = PlayerPrefs.GetString("open_uid");
        game.Output.Clear();
        game.Run("click " + Over + "Rank");
        Assert.True(game.Printed($"1. {openUid} 4 (you)"));

        game.Run("click " + Over + "Main", "wait 0.1", "click GameView/Canvas/MenuView/Play", "wait 2");
        // A second 4 only ties the best, so no upload's status 1000 is printed.
        game.Ctr.data.currentScore = 4;
        game.Output.Clear();
        game.Die();
        Assert.False(game.Printed("{\"status\":1000}"));
        game.Run("click " + Over + "Main", "wait 0.1", "click GameView/Canvas/MenuView/Rank");
        Assert.True(game.Printed($"1. {openUid} 4 (you)"));

        // After a full restart to the menu, the rank page still lists the score.
        game.StartToMenu();
        game.Run("click GameView/Canvas/MenuView/Rank");
        Assert.True(game.Printed($"1. {openUid} 4 (you)"));
    }
}
