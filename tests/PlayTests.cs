using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A run: jumps and scoring, ropes, enemies, pickups, hazards, the scene, the cheat panel.</summary>
public class PlayTests
{
    [Fact]
    public void PlayJumpsOntoRopeOneAndADownwardDragClimbsWhileAnUpwardOneDoesNot()
    {
        using var game = new TestGame().Play();
        Assert.Equal(GameStateEnum.PLAY, game.Ctr.gameState);
        Assert.Equal(1, game.Ctr.data.currentScore);
        Assert.Equal("1", game.View.floorTxt.text);
        game.ClearEnemies();

        // Kept before the jump, since the cat's current rope changes.
        Line rope = game.Cat.currentLine;
        Input.SetMouse(new Vector2(540, 1000), true);
        game.Host.Frames(1);
        Input.SetMouse(new Vector2(540, 500), true);
        game.Host.Frames(20);
        Assert.True(game.Cat.arrowSprite.gameObject.activeSelf);
        // While held, the drag pulls the rope's free end over half a unit below its anchor.
        Assert.True(rope.anotherLine.leftEndV3.y < rope.transform.position.y - 0.5f);
        Input.SetMouse(new Vector2(540, 500), false);
        game.Run("wait 1.5");
        Assert.False(game.Cat.arrowSprite.gameObject.activeSelf);
        Assert.Equal(2, game.Ctr.data.currentScore);
        // Released, the rope springs back to within 0.1 of its anchor.
        Assert.InRange(rope.anotherLine.leftEndV3.y, rope.transform.position.y - 0.1f, rope.transform.position.y + 0.1f);

        game.ClearEnemies();
        // This drag carries the cat from rope 2 to rope 4; the score follows the rope.
        game.DragDown(600, 2.5f);
        game.Run("wait 2");
        Assert.Equal(4, game.Cat.currentLineID);
        Assert.Equal(4, game.Ctr.data.currentScore);

        // An upward drag after a real jump aims at nothing: no jump starts.
        game.Run("drag 540 500 540 1000");
        Assert.Equal(PlayerState.idle, game.Cat.state);
        game.Run("wait 1");
        Assert.Equal(4, game.Cat.currentLineID);
        // The scene dump lists rope 5 at height 21, its x ends to two decimals.
        Assert.Matches(@"\nrope 5 x -?\d+\.\d\d\.\.-?\d+\.\d\d y 21\.00\r?\n", GameHost.Show());
    }

    [Fact]
    public void AClimbingCatOutrunsTheBottomHazardPastRopeTenAsRopesAndPickupsComeAheadAndGoFarBelow()
    {
        using var game = new TestGame().Play(seed: 5);
        while (game.Ctr.lineGroupCtr.lastLineID < 16 && game.Ctr.gameState == GameStateEnum.PLAY) game.Climb();
        // This run builds floor 16 as a half floor, the last of its landing's floors: the band
        // from 16 on starts its enemy counts from zero.
        Assert.Equal(16, game.Ctr.lineGroupCtr.lastLineID);
        Assert.Null(game.Rope(16).anotherLine);
        Assert.All(game.Ctr.data.enemyLiveCountPerLv, count => Assert.Equal(0, count));
        while (game.Cat.currentLineID <= 10 && game.Ctr.gameState == GameStateEnum.PLAY) game.Climb();
        Assert.Equal(GameStateEnum.PLAY, game.Ctr.gameState);
        Assert.Equal(11, game.Cat.currentLineID);
        Assert.True(game.Ctr.bottomKill.needMoveUp);
        Assert.True(game.Ctr.lineGroupCtr.lastLineID >= 19);
        // == null, not Assert.Null: a destroyed Unity object equals null only through Unity's
        // overloaded operator.
        Assert.True(game.Ctr.lineGroupCtr.lineDic[1] == null);
        Assert.Contains(game.Ctr.catCanList, c => c != null && (c.name.Contains("CatCan") || c.name.Contains("GoldCoin")));
        // The camera keeps 2 to 6 units above the cat.
        Assert.InRange(Camera.main.transform.position.y, game.Cat.transform.position.y + 2, game.Cat.transform.position.y + 6);
    }

    [Fact]
    public void AJumpThatFallsBackOntoTheRopeItLeftGoesOn()
    {
        using var game = new TestGame().Play(seed: 4);
        while (game.Rope(game.Cat.currentLineID + 1).anotherLine != null && game.Ctr.gameState == GameStateEnum.PLAY) game.Climb();
        int rope = game.Cat.currentLineID;
        // Aimed away from the half rope above, the cat cannot catch it and comes back down.
        game.Climb(-System.Math.Sign(game.Rope(rope + 1).transform.position.x) * 2);
        game.Run("wait 1");
        Assert.Equal(GameStateEnum.PLAY, game.Ctr.gameState);
        Assert.Equal(rope, game.Cat.currentLineID);
        Assert.Equal(PlayerState.idle, game.Cat.state);
        // It comes to rest under friction where it landed, not at the wall.
        Assert.InRange(System.Math.Abs(game.Cat.transform.position.x), 1, 4);
    }

    [Fact]
    public void EnemiesAreSpawnedByScoreAndEachKindMovesAsItsScriptSays()
    {
        using var game = new TestGame().Play();
        Assert.NotEmpty(game.Ctr.enemyList);
        // Enemies spawned at the start sit above rope 4 only.
        Assert.All(game.Ctr.enemyList, e => Assert.True(e.currentLine.id > 4));
        game.ClearEnemies();

        EnemyCtr patrol = game.Spawn(1, game.Rope(3), 0);
        EnemyCtr standing = game.Spawn(0, game.Rope(2), 3);
        EnemyCtr flyer = game.Spawn(4, game.Rope(4), 0);
        EnemyCtr rusher = game.Spawn(3, game.Rope(5), 0);
        game.Run("wait 1");
        Assert.NotEqual(0, patrol.transform.position.x);
        Assert.Equal(EnemyState.idle, standing.state);
        // The standing enemy stays idle at x = 3 until the cat jumps.
        Assert.Equal(3, standing.transform.position.x, 2);
        Assert.NotEqual(0, flyer.transform.position.x);
        // The flyer hovers 4.5 (2 + 2.5) above its rope, to one decimal.
        Assert.Equal(game.Rope(4).transform.position.y + 2 + 2.5f, flyer.transform.position.y, 1);
        int patrolWay = patrol.leftOrRight;

        game.DragDown();
        game.Run("wait 1.5");
        Assert.Equal(EnemyState.fol, standing.state);
        Assert.True(standing.transform.position.x < 3);
        Object.Destroy(standing.gameObject);

        EnemyCtr follower = game.Spawn(6, game.Rope(1), -1);
        game.Run("wait 2");
        // Precision 0: the follower reaches the cat's rope height, rounded to whole units.
        Assert.Equal(game.Cat.currentLine.transform.position.y, follower.transform.position.y, 0);

        // The rusher and the patrol go on by themselves, whatever becomes of the cat.
        for (int f = 0; f < 300 && rusher.state == EnemyState.idle; f++) game.Host.Frames(1);
        for (int f = 0; f < 300 && rusher.state == EnemyState.fol; f++) game.Host.Frames(1);
        Assert.Equal(EnemyState.idle, rusher.state);
        game.Run("wait 1.9");
        Assert.Equal(EnemyState.idle, rusher.state);
        game.Run("wait 0.2");
        Assert.Equal(EnemyState.fol, rusher.state);
        game.Run("wait 5");
        // Within 5 seconds the patrol turns round.
        Assert.NotEqual(patrolWay, patrol.leftOrRight);
    }

    /// <summary>Puts a pickup where LineGroup.AddNewCan would, at the given place.</summary>
    private static void Pickup(GameObject prefab, Vector3 at)
    {
        GameObject pickup = Object.Instantiate(prefab);
        pickup.transform.position = at;
        pickup.SetActive(true);
    }

    [Fact]
    public void CansLightTheGridAndTheTenthRushesThirtyThreeUpInvincibleOverClearedRopes()
    {
        using var game = new TestGame().Play();
        game.ClearEnemies();
        // A can picked up at the cat lights one grid cell and sends a flying can that is gone
        // within a second.
        Pickup(game.Ctr.catCan, game.Cat.transform.position);
        game.Run("wait 0.1");
        Assert.Equal(1, game.Ctr.data.catCanNum);
        Assert.True(game.View.catCanGrid.GetChild(0).gameObject.activeSelf);
        Assert.Contains(game.Ctr.canMoveObj, m => m.gameObject.activeSelf && !m.GetComponent<CatCanMove>().isGold);
        game.Run("wait 1");
        Assert.DoesNotContain(game.Ctr.canMoveObj, m => m.gameObject.activeSelf);

        Pickup(game.Ctr.goldCoin, game.Cat.transform.position);
        game.Run("wait 0.1");
        Assert.Equal(1, game.Ctr.data.GoldCoin);
        Assert.Equal("1", game.View.gameGoldCoinTxt.text);

        EnemyCtr ahead = game.Spawn(0, game.Rope(6), 0);
        // Nine held, so the next can is the tenth: it starts the rush and empties the count.
        game.Ctr.data.catCanNum = 9;
        Pickup(game.Ctr.catCan, game.Cat.transform.position);
        game.Run("wait 0.1");
        Assert.True(game.Cat.isRush);
        Assert.True(game.Ctr.isHero);
        // == null because the rush destroyed the enemy ahead.
        Assert.True(ahead == null);
        Assert.Equal(0, game.Ctr.data.catCanNum);
        game.Run("wait 4");
        Assert.False(game.Cat.isRush);
        Assert.False(game.Ctr.isHero);
        // Within 4 seconds the rush ends with the cat on rope 6.
        Assert.Equal(6, game.Cat.currentLineID);
    }

    [Fact]
    public void AReviveCardIsCarriedOnlyOneAtATime()
    {
        using var game = new TestGame().Play();
        game.ClearEnemies();
        game.Ctr.ReviveCardOn(game.Cat.transform.position);
        game.Run("wait 0.1");
        Assert.Equal(1, game.Ctr.data.playerReviveCard);
        Assert.True(game.View.gameReviveIMG.enabled);
        game.Ctr.ReviveCardOn(game.Cat.transform.position + Vector3.right * 2);
        game.Run("wait 0.1");
        game.Ctr.ReviveCardOn(game.Cat.transform.position);
        game.Run("wait 0.1");
        // A second card is not taken while one is held; it stays on the field.
        Assert.Equal(1, game.Ctr.data.playerReviveCard);
        Assert.True(game.View.reviveCard.gameObject.activeSelf);
    }

    [Fact]
    public void StayingFourSecondsRaisesTheBottomHazardThatEndsTheRun()
    {
        using var game = new TestGame().Play();
        game.ClearEnemies();
        game.DragDown();
        game.Run("wait 1.5");
        game.ClearEnemies();
        // Poll up to 300 frames for the hazard to start rising once the cat stays put.
        for (int f = 0; f < 300 && !game.Ctr.bottomKill.needMoveUp; f++) game.Host.Frames(1);
        Assert.True(game.Ctr.bottomKill.needMoveUp);
        Assert.Equal(GameStateEnum.PLAY, game.Ctr.gameState);
        float start = game.Ctr.bottomKill.transform.position.y;
        game.Run("wait 0.5");
        Assert.True(game.Ctr.bottomKill.transform.position.y > start);
        // The rising hazard reaches the cat within 6 seconds more.
        game.Run("wait 6");
        Assert.Equal(GameStateEnum.OVER, game.Ctr.gameState);
    }

    [Fact]
    public void TheTopEnemyDropsAfterTheWarningAndEndsTheRun()
    {
        using var game = new TestGame().Play();
        game.ClearEnemies();
        game.Cat.transform.position += new Vector3(game.Ctr.wallRightX / 2, 0, 0);
        game.Run("wait 0.5");
        game.Ctr.WhenToLiveTopEnemy();
        Assert.True(game.View.warnning.gameObject.activeSelf);
        // The enemy drops between 2.9 and 3.1 seconds after the warning, which it then hides.
        game.Run("wait 2.9");
        Assert.False(game.Ctr.topEnemy.gameObject.activeSelf);
        game.Run("wait 0.2");
        Assert.True(game.Ctr.topEnemy.gameObject.activeSelf);
        Assert.False(game.View.warnning.gameObject.activeSelf);
        game.Run("wait 2");
        Assert.Equal(PlayerState.dead, game.Cat.state);
    }

    [Fact]
    public void LandingOnALowerRopeEndsTheRun()
    {
        using var game = new TestGame().Play();
        game.ClearEnemies();
        game.DragDown();
        game.Run("wait 1.5");
        game.ClearEnemies();
        game.DragDown();
        game.Run("wait 1.5");
        Assert.Equal(3, game.Cat.currentLineID);
        // From rope 3, set 2 above rope 1 to fall and land on it.
        game.Cat.transform.position = game.Rope(1).transform.position + new Vector3(0, 2, 0);
        game.Run("wait 0.5");
        Assert.Equal(PlayerState.dead, game.Cat.state);
    }

    [Fact]
    public void RecordMarksAppearAndFireColoursCycleBloomTurnsEveryFiveFloorsAndBackgroundsLeapfrog()
    {
        using var game = new TestGame().Start();
        // Set after Start and before Play so the run marks these records.
        PlayerPrefs.SetInt("CyberCatTodayBestScore", 7);
        PlayerPrefs.SetInt("CyberCatBestScore", 6);
        game.Play();
        Color neon = game.Ctr.GetComponentInChildren<PlayingState>().pinkeColorList[0].color;
        for (int i = 0; i < 6; i++)
        {
            game.ClearEnemies();
            game.DragDown();
            game.Run("wait 1.5");
            if (i == 0)
            {
                Assert.True(game.View.todayBestMark.transform.parent.gameObject.activeSelf);
                Assert.Contains("7", game.View.todayBestMark.text);
                Assert.True(game.View.bestScoreMark.transform.parent.gameObject.activeSelf);
            }
        }
        // Six jumps from rope 1 reach rope 7, past both records, so both marks animate.
        Assert.Equal(7, game.Cat.currentLineID);
        Assert.True(game.View.todayBestMarkAni.enabled);
        Assert.True(game.View.bestMarkAni.enabled);
        Assert.NotEqual(neon, game.Ctr.GetComponentInChildren<PlayingState>().pinkeColorList[0].color);
        Assert.NotEqual(Color.white, game.Ctr.globleBloom.tint.value);
        Assert.Equal("BG1", game.View.bgtran[0].name);
        Assert.Equal(180, game.View.bgtran[1].position.y);
    }

    [Fact]
    public void TheCheatPanelChangesScoreHazardsCardsCansSaveCoinsAndSkins()
    {
        using var game = new TestGame().Start();
        PlayerPrefs.SetInt("CyberCatCheat", 1);
        game.Play();
        game.ClearEnemies();
        const string cheat = "GameView/Canvas/GameView/Cheat/";
        game.Run("click " + cheat + "AddScore");
        // AddScore adds 20 and RemoveScore takes 10: 1 + 20 = 21, 21 - 10 = 11.
        Assert.Equal(21, game.Ctr.data.currentScore);
        game.Run("click " + cheat + "RemoveScore");
        Assert.Equal(11, game.Ctr.data.currentScore);
        game.Run("click " + cheat + "WuDi");
        Assert.True(game.Ctr.isHero);
        Assert.True(game.Cat.transform.Find("WuDi").gameObject.activeSelf);
        game.Run("click " + cheat + "WuDi");
        Assert.False(game.Ctr.isHero);
        game.Run("click " + cheat + "ReviveCard");
        Assert.Equal(1, game.Ctr.data.playerReviveCard);
        int coins = game.Ctr.data.PlayerHaveGoldCoin;
        game.Run("click " + cheat + "AddSkinItem", "click " + cheat + "AddAnimalItem");
        // The two item buttons together leave 200 more coins.
        Assert.Equal(coins + 200, game.Ctr.data.PlayerHaveGoldCoin);
        game.Run("type " + cheat + "InputSkinNum 9", "click " + cheat + "SureSkinNum");
        Assert.True(PlayerPrefs.HasKey("CyberCatHasSkin_9"));
        game.Run("click " + cheat + "TopEnemy");
        Assert.True(game.View.warnning.gameObject.activeSelf);
        game.Run("click " + cheat + "Catcan");
        Assert.True(game.Cat.isRush);
        game.Run("click " + cheat + "DeletScore");
        // DeletScore clears the saved coins but keeps the cheat flag.
        Assert.False(PlayerPrefs.HasKey("CyberCatGoldCoin"));
        Assert.True(PlayerPrefs.HasKey("CyberCatCheat"));
    }
}
