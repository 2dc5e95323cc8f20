/*
 * Drives the menu's side features through TestGame scripts of clicks, waits and drags, then checks
 * the widgets, PlayerPrefs keys and controller data that result. Most tests seed save keys between
 * Start and StartToMenu, so the menu opens with them. A skin counts as owned when its
 * CyberCatHasSkin_ key is present, even with the value 0. Skins 4, 8 and 12 are the ones these
 * tests treat as animals. Two wheel tests reach the private WheelStore.GetResult coroutine by
 * reflection and run it on the controller. The gift tests move stored dates or start times back
 * rather than wait on the clock.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The menu's features: skin store, prize wheel, 7-day gift, item cards, game-over gift.</summary>
public class MenuFeatureTests
{
    /// <summary>
    /// Hierarchy path prefixes: a command such as "click " + Skin + "Buy" names its object by the
    /// full path.
    /// </summary>
    private const string Skin = "GameView/Canvas/SkinPanel/";
    private const string Wheel = "GameView/Canvas/MenuView/WheelBetPanel/";
    private const string Gift = "GameView/Canvas/MenuView/7DayGiftPanel/";

    /// <summary>
    /// The keys are written after Start and before StartToMenu, so the menu that StartToMenu
    /// reaches already sees them, as the 500 coins in the store test show.
    /// </summary>
    private static TestGame StartWith(params (string key, int value)[] prefs)
    {
        var game = new TestGame().Start();
        foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
        return game.StartToMenu();
    }

    /// <summary>
    /// Index of the skin the store's scroll view reports as active; the tests treat it as the
    /// centred card, and it is 0 when the store first opens.
    /// </summary>
    private static int Centred(TestGame game) => game.Find(Skin + "SkinView").GetComponent<SkinScrollView>().GetActiveLogicIndex();

    [Fact]
    public void TheSkinStoreSwipesBuysWhatTheCoinsCoverAndWearsIt()
    {
        using var game = StartWith(("CyberCatGoldCoin", 500));
        game.Run("click GameView/Canvas/MenuView/Skin", "wait 0.5");
        // The store opens on skin 0, with Buy hidden.
        Assert.Equal(0, Centred(game));
        Assert.False(game.Find(Skin + "Buy").activeSelf);
        // A downward drag moves four places, from 0 to 4, and 500 coins are enough to make Buy
        // pressable.
        game.Run("drag 540 800 540 1200 0.3", "wait 0.5");
        Assert.Equal(4, Centred(game));
        Assert.True(game.Find(Skin + "Buy").GetComponent<Button>().interactable);
        // The sideways drag lands on 7, which 500 coins don't cover, so Buy is disabled and
        // pressing it writes no ownership key.
        game.Run("drag 540 1000 800 1000 0.3", "wait 0.5");
        Assert.Equal(7, Centred(game));
        Assert.False(game.Find(Skin + "Buy").GetComponent<Button>().interactable);
        game.Run("click " + Skin + "Buy");
        Assert.False(PlayerPrefs.HasKey("CyberCatHasSkin_7"));
        // Two leftward drags step back one place each, 7 to 6 to 5; the lock the test reads for
        // skin 5 still shows while that skin is unowned.
        game.Run("drag 800 1000 540 1000 0.3", "wait 0.5", "drag 800 1000 540 1000 0.3", "wait 0.5");
        Assert.Equal(5, Centred(game));
        Assert.True(game.Find(Skin + "SkinView/Group1/Item1/Lock").GetComponent<Image>().enabled);

        // Buying skin 5 takes its price from the coins: 500 - 400 leaves the 100 asserted, and the
        // lock image goes away.
        game.Run("click " + Skin + "Buy", "wait 0.1");
        Assert.True(PlayerPrefs.HasKey("CyberCatHasSkin_5"));
        Assert.Equal(100, game.Ctr.data.PlayerHaveGoldCoin);
        Assert.False(game.Find(Skin + "SkinView/Group1/Item1/Lock").GetComponent<Image>().enabled);
        // The purchase opens the GetItem popup, which is closed before Use; wearing skin 5 turns
        // the TrailDog trail on and TrailCat off, and closes the store.
        game.Run("click GameView/Canvas/GetItem/Close", "click " + Skin + "Use");
        Assert.Equal(5, game.Ctr.data.currentSkinIDOnUse);
        Assert.True(game.Cat.transform.Find("TrailDog").gameObject.activeSelf);
        Assert.False(game.Cat.transform.Find("TrailCat").gameObject.activeSelf);
        Assert.False(game.Find("GameView/Canvas/SkinPanel").activeSelf);

        // Reaching the menu again keeps the worn skin and its trail.
        game.StartToMenu();
        Assert.Equal(5, game.Ctr.data.currentSkinIDOnUse);
        Assert.True(game.Cat.transform.Find("TrailDog").gameObject.activeSelf);
    }

    [Fact]
    public void TheFreeCoinsAdGivesTenAtMostTenTimesADay()
    {
        // With the daily count seeded at 8, only two of the three presses pay: 8 to 9 and 9 to 10
        // give 10 coins each, 20 in all, and the third finds the cap of 10 reached and disables
        // the button.
        using var game = StartWith(("CyberCatAddGoldADs", 8));
        game.Run("click GameView/Canvas/MenuView/Skin", "wait 0.1");
        game.Run("click " + Skin + "ADs", "wait 0.1", "click " + Skin + "ADs", "wait 0.1", "click " + Skin + "ADs");
        Assert.Equal(20, game.Ctr.data.PlayerHaveGoldCoin);
        Assert.Equal(10, PlayerPrefs.GetInt("CyberCatAddGoldADs"));
        Assert.False(game.Find(Skin + "ADs").GetComponent<Button>().interactable);
    }

    [Fact]
    public void BackFromTheStoreOpenedAtGameOverGoesToTheMenu()
    {
        // A store opened from the game-over screen returns to the menu on Back, not to the over
        // screen.
        using var game = new TestGame().Play();
        game.Die();
        game.Run("click GameView/Canvas/OverView/OverPanel/Store", "click " + Skin + "Back", "wait 0.1");
        Assert.Equal(GameStateEnum.MENU, game.Ctr.gameState);
        Assert.False(game.Find("GameView/Canvas/SkinPanel").activeSelf);
    }

    [Fact]
    public void TheWheelSpinsFreeThriceThenByAdStopsOnItsPrizeAndGivesIt()
    {
        // With the free-spin counter at 2, this spin prints no ad reward; wait 7 gives it time to
        // stop and pay out, after which the label asks for an ad.
        using var game = StartWith(("CyberCatTodayFreeWheel", 2));
        game.Run("click GameView/Canvas/MenuView/Wheel", "click " + Wheel + "WheelBG", "wait 7");
        // The prize is the child of Pool whose x lies between 520 and 541; Single fails the test
        // if no child, or more than one, is there.
        RectTransform centre = game.Find(Wheel + "Pool").GetComponentsInChildren<RectTransform>()
            .Single(r => r.anchoredPosition.x >= 520 && r.anchoredPosition.x <= 541);
        // A name such as 3_Skin parses to 3 and must equal skinItemNum, and _Animal names work the
        // same way for animals; a plain "Skin" grants a skin, leaving two ownership keys.
        int won = centre.name == "Skin" ? 0 : int.Parse(centre.name.Substring(0, 1));
        if (centre.name.Contains("_Skin")) Assert.Equal(won, game.Ctr.data.skinItemNum);
        if (centre.name.Contains("_Animal")) Assert.Equal(won, game.Ctr.data.animalItemNum);
        if (centre.name == "Skin") Assert.Equal(2, PlayerPrefs.All().Count(k => k.Key.StartsWith("CyberCatHasSkin_")));
        Assert.False(game.Printed("ad: reward"));
        Assert.Contains("观看广告转动", game.Find(Wheel + "WheelBG/Text").GetComponent<Text>().text);

        // Writing todayWheelBetInt straight to 9 makes the next spin go through an ad, after which
        // the label changes and the button is disabled for the day.
        game.Ctr.data.todayWheelBetInt = 9;
        game.Run("click GameView/Canvas/GetItem/Close", "click " + Wheel + "WheelBG", "wait 7");
        Assert.True(game.Printed("ad: reward"));
        Assert.Equal("请明日再来", game.Find(Wheel + "WheelBG/Text").GetComponent<Text>().text);
        Assert.False(game.Find(Wheel + "WheelBG").GetComponent<Button>().interactable);
    }

    [Fact]
    public void AnAnimalPrizeBecomesSkinItemsOnceEveryAnimalIsOwnedAndAQuitSpinGivesSkinItems()
    {
        // A CyberCatOnWheel flag of 1 at menu load pays out a spin left unfinished, 1 or 2 skin
        // items, and resets the flag to 0.
        using var game = StartWith(("CyberCatOnWheel", 1));
        Assert.InRange(game.Ctr.data.skinItemNum, 1, 2);
        Assert.Equal(0, PlayerPrefs.GetInt("CyberCatOnWheel"));
        int items = game.Ctr.data.skinItemNum;
        // The cast reaches WheelStore's private GetResult; the coroutine it returns does nothing
        // until StartCoroutine runs it and the one-second wait advances it.
        var wheel = (WheelStore)game.Ctr.wheelStore;
        MethodInfo result = typeof(WheelStore).GetMethod("GetResult", BindingFlags.NonPublic | BindingFlags.Instance);
        game.Ctr.StartCoroutine((IEnumerator)result.Invoke(wheel, new object[] { "2_Animal" }));
        game.Run("wait 1");
        // A 2_Animal prize, with some animal still unowned, takes the animal items from 0 to 2.
        Assert.Equal(2, game.Ctr.data.animalItemNum);
        // Once animals 4, 8 and 12 are marked owned, 3_Animal leaves the animals at 2 and adds 3
        // to the skin items.
        foreach (int animal in new[] { 4, 8, 12 }) PlayerPrefs.SetInt("CyberCatHasSkin_" + animal, 0);
        game.Ctr.StartCoroutine((IEnumerator)result.Invoke(wheel, new object[] { "3_Animal" }));
        game.Run("wait 1");
        Assert.Equal(2, game.Ctr.data.animalItemNum);
        Assert.Equal(items + 3, game.Ctr.data.skinItemNum);
    }

    [Fact]
    public void TheSevenDayGiftGivesOneClaimADayItsDoubleOnceAndSkinThreeOnTheSeventh()
    {
        using var game = new TestGame().StartToMenu();
        game.Run("click GameView/Canvas/MenuView/Gift7Day");
        // A fresh save starts the gift on day 1: its grid cell can't be pressed, and the claim
        // goes through GetGoldBtn.
        Assert.False(game.Find(Gift + "GiftGrid/Day1").GetComponent<Button>().interactable);
        // Day one pays 20 coins and hides the claim button; the ad button doubles that to 40, and
        // after the panel is reopened it is gone, so the double is offered once.
        game.Run("click " + Gift + "GetGoldBtn");
        Assert.Equal(20, game.Ctr.data.PlayerHaveGoldCoin);
        Assert.False(game.Find(Gift + "GetGoldBtn").activeSelf);
        Assert.False(game.Find(Gift + "GiftGrid/Day1").GetComponent<Button>().interactable);
        game.Run("click " + Gift + "Adsx2Gold");
        Assert.Equal(40, game.Ctr.data.PlayerHaveGoldCoin);
        game.Run("click GameView/Canvas/MenuView/Gift7Day");
        Assert.False(game.Find(Gift + "Adsx2Gold").activeSelf);

        // Claims are limited by the day stored as a yyyyMMdd integer under CyberCat7DayGiftDate,
        // so storing yesterday lets another claim happen now.
        int yesterday = int.Parse(System.DateTime.Today.AddDays(-1).ToString("yyyyMMdd"));
        PlayerPrefs.SetInt("CyberCat7DayGiftDate", yesterday);
        // This time the claim is made from the Day1 cell and pays 30, taking the coins from 40 to
        // 70.
        game.Run("click " + Gift + "Close", "click GameView/Canvas/MenuView/Gift7Day", "click " + Gift + "GiftGrid/Day1");
        Assert.Equal(70, game.Ctr.data.PlayerHaveGoldCoin);

        // The Gift2 to Gift5 keys are seeded with their day numbers and the date is moved back
        // again; the claim that follows grants skin 3, shows the GetSkin popup and removes the
        // gift button from the menu.
        for (int day = 2; day < 6; day++) PlayerPrefs.SetInt("CyberCatGift" + day, day);
        PlayerPrefs.SetInt("CyberCat7DayGiftDate", yesterday);
        game.Run("click " + Gift + "Close", "click GameView/Canvas/MenuView/Gift7Day", "click " + Gift + "GetGoldBtn");
        Assert.True(PlayerPrefs.HasKey("CyberCatHasSkin_3"));
        Assert.True(game.Find("GameView/Canvas/GetItem/GetSkin").activeSelf);
        Assert.False(game.Find("GameView/Canvas/MenuView/Gift7Day").activeSelf);
    }

    [Fact]
    public void TenItemsExchangeForAnUnownedSkinOrAnimalShownAndOfferedToWear()
    {
        // Ten skin items make the skin exchange button show in place of its progress display.
        using var game = StartWith(("CyberCatSkinNum", 10), ("CyberCatAnimalNum", 10));
        Assert.True(game.Find("GameView/Canvas/MenuView/SkinBtn").activeSelf);
        Assert.False(game.Find("GameView/Canvas/MenuView/SkinProcess").activeSelf);
        // The card animation is visible 1.5 seconds after the press; 1.5 more finish the exchange,
        // spending all ten items and hiding the button.
        game.Run("click GameView/Canvas/MenuView/SkinBtn", "wait 1.5");
        Assert.True(game.View.cardAniSpr.gameObject.activeSelf);
        game.Run("wait 1.5");
        Assert.Equal(0, game.Ctr.data.skinItemNum);
        Assert.False(game.Find("GameView/Canvas/MenuView/SkinBtn").activeSelf);
        // The popup's IdlePlayer plays the won skin's animation: 60 single frames showing more
        // than one sprite name prove the image changes.
        IdlePlayer shown = game.View.getSkinIMG.GetComponent<IdlePlayer>();
        Assert.True(shown.isSkinAni);
        var frames = new System.Collections.Generic.HashSet<string>();
        for (int f = 0; f < 60; f++) { game.Host.Frames(1); frames.Add(game.View.getSkinIMG.sprite.name); }
        Assert.True(frames.Count > 1);
        // The skin shown is owned and is not skin 0, and its button wears it.
        Assert.True(PlayerPrefs.HasKey("CyberCatHasSkin_" + shown.skinID));
        Assert.NotEqual(0, shown.skinID);
        game.Run("click GameView/Canvas/GetItem/GetSkin/Btn");
        Assert.Equal(shown.skinID, game.Ctr.data.currentSkinIDOnUse);

        // The animal exchange reuses the same IdlePlayer, so shown.skinID now names the animal
        // won, which must be 4, 8 or 12 and owned.
        game.Run("click GameView/Canvas/GetItem/Close", "click GameView/Canvas/MenuView/AnimalBtn", "wait 3");
        Assert.Equal(0, game.Ctr.data.animalItemNum);
        Assert.Contains(shown.skinID, new[] { 4, 8, 12 });
        Assert.True(PlayerPrefs.HasKey("CyberCatHasSkin_" + shown.skinID));
    }

    [Fact]
    public void TheAnimalCardIsNotOfferedOnceEveryAnimalIsOwned()
    {
        // Only animal 12 is left unowned, and 200 coins pay for it; three downward drags of four
        // places each take the store from 0 to 12.
        using var game = StartWith(("CyberCatAnimalNum", 10), ("CyberCatHasSkin_4", 0), ("CyberCatHasSkin_8", 0), ("CyberCatGoldCoin", 200));
        Assert.True(game.Find("GameView/Canvas/MenuView/AnimalBtn").activeSelf);
        game.Run("click GameView/Canvas/MenuView/Skin", "wait 0.5");
        for (int i = 0; i < 3; i++) game.Run("drag 540 800 540 1200 0.3", "wait 0.5");
        Assert.Equal(12, Centred(game));
        game.Run("click " + Skin + "Buy", "wait 0.1", "click GameView/Canvas/GetItem/Close", "click " + Skin + "Back");
        game.Run("click GameView/Canvas/MenuView/AnimalBtn");
        // Once 12 is bought the button is gone: the click reports it off screen, the progress
        // display shows instead, and the ten items are kept.
        Assert.True(game.Printed("AnimalBtn is not on screen"));
        Assert.True(game.Find("GameView/Canvas/MenuView/AnimalProcess").activeSelf);
        Assert.Equal(10, game.Ctr.data.animalItemNum);
    }

    [Fact]
    public void TheGameOverGiftGrowsWithEachClaimAndWaitsLongerEachTime()
    {
        using var game = new TestGame().Play();
        const string take = "GameView/Canvas/OverView/OverPanel/IMG/TakeReWard";
        // The gift's wait runs on the wall clock, and its start is kept rounded to the second (up
        // to half a second ahead): the game runs faster than that clock here, so a wait of
        // seconds is passed by moving the start back seconds + 1.
        void ClaimAfter(int seconds)
        {
            game.Ctr.data.todayDeadGiftDate -= seconds + 1;
            game.Run("wait 0.1", "click " + take);
        }
        game.Die();
        // The first claim of the day has no wait and pays 10.
        ClaimAfter(0);
        Assert.Equal(10, game.Ctr.data.PlayerHaveGoldCoin);
        Assert.False(game.Find(take).activeSelf);

        game.Run("click GameView/Canvas/OverView/OverPanel/Restart", "wait 2");
        game.Die();
        // The second gift is locked for 30 seconds; after the wait it pays 20, which makes 30
        // coins, and the day's claim count becomes 2.
        Assert.False(game.Find(take).GetComponent<Button>().interactable);
        Assert.Matches("^0:0:(29|30)$", game.View.deadGiftTxt.text);
        ClaimAfter(30);
        Assert.Equal(30, game.Ctr.data.PlayerHaveGoldCoin);
        Assert.Equal(2, PlayerPrefs.GetInt("CyberCatTodayDeadGift"));

        // With the count seeded at 6, the next gift waits an hour, 3600 seconds, and pays 100,
        // from 30 to 130.
        PlayerPrefs.SetInt("CyberCatTodayDeadGift", 6);
        game.Run("click GameView/Canvas/OverView/OverPanel/Restart", "wait 2");
        game.Die();
        ClaimAfter(3600);
        Assert.Equal(130, game.Ctr.data.PlayerHaveGoldCoin);

        // Moving CybeCatDate to yesterday starts a new day at the next run: the gift index drops
        // to 0, and a claim with no wait pays 10 again.
        PlayerPrefs.SetInt("CybeCatDate", int.Parse(System.DateTime.Today.AddDays(-1).ToString("yyyyMMdd")));
        game.Run("click GameView/Canvas/OverView/OverPanel/Restart", "wait 2");
        game.Die();
        Assert.Equal(0, game.Ctr.data.todayDeadGiftIndex);
        ClaimAfter(0);
        Assert.Equal(140, game.Ctr.data.PlayerHaveGoldCoin);
    }
}
