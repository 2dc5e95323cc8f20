/*
 * Runs the skin shop panel for sixteen skins, ids 0 to 15, in four groups of four: ids 0, 4, 8 and
 * 12 are each animal's base skin and the next three ids are its variants. A skin counts as owned
 * when the PlayerPrefs key CyberCatHasSkin_<id> exists, whatever value it stores, and
 * dontHaveSkinID caches the unowned ids from the last scan. Opening the panel rescans ownership.
 * While the panel is visible, OnUpdateFunc re-reads the centred skin every frame and updates the
 * lock overlays and the Buy and Use buttons. CheckSkin and CheckAnimal grant random skins for
 * other callers, such as the wheel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinStore : FuncControl
{
    /// <summary>
    /// Gold price for each skin id, in id order. Id 0 costs nothing. Id 3's price of 999999 keeps
    /// Buy disabled unless the player holds that much gold, and its special button shows instead
    /// while it is unowned.
    /// </summary>
    private List<int> skinPrice;
    /// <summary>
    /// These per-skin lists are filled in hierarchy order from the SkinView children and then
    /// indexed directly by skin id, so the n-th matching child must belong to skin n.
    /// </summary>
    private List<Image> canUnLockIMG = new List<Image>();
    private List<Image> allLockIMG = new List<Image>();
    private List<Image> allAnimalIMG = new List<Image>();
    private List<Animator> allAnimator = new List<Animator>();
    private List<IdlePlayer> idleAnima = new List<IdlePlayer>();
    private List<Text> moneyTxt = new List<Text>();
    private SkinScrollView scrollView;
    private Image haveSkinIMG;
    private Image Light;
    private Button canUseFrame;
    public List<Button> allSkin2Btn = new List<Button>();
    /// <summary>
    /// Skin id under the centre of the scroll view. currentCenterSkin refreshes it every frame, and
    /// BuySkin and the Use button act on it.
    /// </summary>
    private int currentSkinIDOnClick;
    private Button useSkinBtn;
    private Button buySkinBtn;
    private Image specialBtn;
    private Button adsGold;
    private Image isgiftIMG;
    private Button closeBtn;

    //剩餘的皮膚id
    private List<int> dontHaveSkinID = new List<int>();

    //動物皮膚
    private List<int> animalSkin = new List<int> { 0, 4, 8, 12 };

    /// <summary>
    /// Skin id handled on the previous frame, or -1 before any. currentCenterSkin compares against
    /// it so that the per-selection reset runs only when the centred skin changes.
    /// </summary>
    private int tempInt = -1;

    class Animal
    {
        public int id;
        public List<bool> skinList = new List<bool> { false, false, false, false };
        public bool unLock = false;
        List<Button> skinBtn = new List<Button>();
    }

    /// <summary>
    /// Wires the shop button and the game-over store button to open the panel, marks skin 0 as
    /// owned, collects the per-skin UI by child name and hides every unlock overlay.
    /// </summary>
    public SkinStore(GameControll c) : base(c)
    {
        skinPrice = new List<int> {0, 400, 800, 999999,
         200, 400, 800, 1600,
         200, 400, 800, 1600,
         200, 400, 800, 1600 };
        panel = view.skinPanel;
        funcBtn = view.skinStoreBtn;
        funcBtn.onClick.AddListener(OnEnterFunc);
        view.deadStoreBtn.onClick.AddListener(OnEnterFunc);
        // Writing this key makes skin 0 owned on every start. Ownership checks look only at
        // whether the key exists, so the stored value 0 does not matter.
        PlayerPrefs.SetInt("CyberCatHasSkin_" + 0, 0);

        foreach (var item in panel.Find("SkinView").GetComponentsInChildren<Transform>())
        {
            if (item.name == "Lock")
            {
                allLockIMG.Add(item.GetComponent<Image>());
                // Each Lock object carries both the lock image and its animator, so these two
                // lists stay index-aligned.
                allAnimator.Add(item.GetComponent<Animator>());
            }
            else if (item.name == "LockIMG")
            {
                canUnLockIMG.Add(item.GetComponent<Image>());
            }
            else if (item.name == "IMGAnimal")
            {
                allAnimalIMG.Add(item.GetComponent<Image>());
                idleAnima.Add(item.GetComponent<IdlePlayer>());
            }
            else if (item.name == "NeedMoney")
            {
                moneyTxt.Add(item.GetComponent<Text>());
            }
        }
        for (var i = 0; i < 16; i++)
        {
            var index = i;
            if (!PlayerPrefs.HasKey("CyberCatHasSkin_" + index))
            {
                dontHaveSkinID.Add(index);
            }
            // Needs at least 16 LockIMG children; with fewer, this indexing throws
            // ArgumentOutOfRangeException.
            canUnLockIMG[index].gameObject.SetActive(false);
        }
        currentSkinIDOnClick = ctr.data.currentSkinIDOnUse;
        adsGold = panel.Find("ADs").GetComponent<Button>();
        scrollView = panel.Find("SkinView").GetComponent<SkinScrollView>();
        useSkinBtn = panel.Find("Use").GetComponent<Button>();
        buySkinBtn = panel.Find("Buy").GetComponent<Button>();
        specialBtn = panel.Find("SpecialBtn").GetComponent<Image>();
        isgiftIMG = panel.Find("SpecialBtn").GetComponent<Image>();
        Light = panel.Find("Light").GetComponent<Image>();
        closeBtn = panel.Find("Back").GetComponent<Button>();
        canUseFrame = panel.Find("CanLock").GetComponent<Button>();
        // Use passes -1 so that OnClickSkinBtn keeps the centred skin instead of replacing it.
        useSkinBtn.onClick.AddListener(delegate () { OnClickSkinBtn(-1); TrackEventPlugin.Instance.TrackEvent("button_click_changepifu", "", ""); });
        closeBtn.onClick.AddListener(OnExitFunc);
        buySkinBtn.onClick.AddListener(BuySkin);
        adsGold.onClick.AddListener(WatchAdsAddGold);
        haveSkinIMG = panel.Find("Have").GetComponent<Image>();
    }

    /// <summary>
    /// Rebuilds the unowned list from PlayerPrefs and enables the lock image only on unowned skins
    /// before showing the panel. BuySkin calls it again to refresh after a purchase.
    /// </summary>
    public override void OnEnterFunc()
    {
        dontHaveSkinID.Clear();
        for (var i = 0; i < 16; i++)
        {
            var index = i;
            if (!PlayerPrefs.HasKey("CyberCatHasSkin_" + index))
            {
                dontHaveSkinID.Add(index);
            }
            allLockIMG[index].enabled = dontHaveSkinID.Contains(index);
        }
        TrackEventPlugin.Instance.TrackEvent("button_click_pifu", "", "");
        CheckSkinBtn();
        panel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Acts only in the game-over state: it hides the over panel and triggers the back-to-main
    /// button, so a store opened from the game-over screen leads back to the main menu.
    /// </summary>
    public override void OnExitFunc()
    {
        if (ctr.gameState == GameStateEnum.OVER)
        {
            view.overPanel.gameObject.SetActive(false);
            view.backToMainBtn.onClick.Invoke();
        }
    }

    /// <summary>
    /// Grants one random unowned skin, preferring missing variants of animals whose base skin is
    /// owned. For example, with base 4 and variant 5 owned, that animal adds 6 and 7 as candidates.
    /// If no such variant exists, the pick comes from all of dontHaveSkinID, animal bases included.
    /// The granted id is removed from the list so a later call cannot draw it again.
    /// </summary>
    public void CheckSkin()
    {
        //沒有的
        if (dontHaveSkinID.Count < 1)
        {
            // With nothing left to grant, the skin item count is zeroed both in memory and in
            // PlayerPrefs, and its text is refreshed.
            ctr.data.skinItemNum = 0;
            PlayerPrefs.SetInt("CyberCatSkinNum", 0);
            ctr.SkinAnimalItemTxt();
            return;
        }
        List<int> haveAnimalList = new List<int>();
        for (int i = 0; i < animalSkin.Count; i++)
        {
            int baseIndex = animalSkin[i];
            if (PlayerPrefs.HasKey("CyberCatHasSkin_" + baseIndex))
            {
                for (int j = 1; j < 4; j++)
                {
                    int index = baseIndex + j;
                    if (!PlayerPrefs.HasKey("CyberCatHasSkin_" + index))
                    {
                        haveAnimalList.Add(index);
                    }
                }
            }
        }
        if (haveAnimalList.Count < 1)
        {
            int skinID = dontHaveSkinID[Random.Range(0, dontHaveSkinID.Count)];
            PlayerPrefs.SetInt("CyberCatHasSkin_" + skinID, 1);
            ctr.GetSkinMsgOut(skinID);
            if (dontHaveSkinID.Contains(skinID))
            {
                dontHaveSkinID.Remove(skinID);
            }
        }
        else
        {
            int skinID = haveAnimalList[Random.Range(0, haveAnimalList.Count)];
            PlayerPrefs.SetInt("CyberCatHasSkin_" + skinID, 1);
            ctr.GetSkinMsgOut(skinID);
            if (dontHaveSkinID.Contains(skinID))
            {
                dontHaveSkinID.Remove(skinID);
            }
        }
    }

    /// <summary>
    /// Grants a random animal base skin the player lacks by redrawing until an unowned one comes
    /// up. Skin 0 is owned from startup, so at least one of ids 4, 8 and 12 must be unowned when
    /// this is called.
    /// </summary>
    public void CheckAnimal()
    {
        int skinID = 0;
        do
        {
            skinID = animalSkin[Random.Range(0, animalSkin.Count)];
        } while (PlayerPrefs.HasKey("CyberCatHasSkin_" + skinID));
        PlayerPrefs.SetInt("CyberCatHasSkin_" + skinID, 0);
        ctr.GetSkinMsgOut(skinID);
        if (dontHaveSkinID.Contains(skinID))
        {
            dontHaveSkinID.Remove(skinID);
        }
        ctr.SkinAnimalItemTxt();
    }

    /// <summary>
    /// Skipped during play. While the scroll view is shown, it resyncs the centred skin every frame
    /// and enables the ad-gold button only while adxAddgoldCount is below 10.
    /// </summary>
    public override void OnUpdateFunc()
    {
        if (ctr.gameState == GameStateEnum.PLAY) return;
        if (scrollView.gameObject.activeInHierarchy)
        {
            currentCenterSkin(0);
            adsGold.interactable = ctr.data.adxAddgoldCount < 10;
        }
    }

    public override void OnClickBtn()
    {

    }

    /// <summary>
    /// Buys the centred skin: reports it to the controller, then subtracts its price by adding a
    /// negative amount. Affordability is enforced earlier, because currentCenterSkin keeps Buy
    /// non-interactable when gold is short. The price-tagged event is logged only above 200: a
    /// price of 800 logs button_click_buy800, while a 200 skin logs nothing.
    /// </summary>
    private void BuySkin()
    {
        ctr.GetSkinMsgOut(currentSkinIDOnClick);
        ctr.AddPlayerGold(-skinPrice[currentSkinIDOnClick]);
        if (skinPrice[currentSkinIDOnClick] > 200)
        {
            TrackEventPlugin.Instance.TrackEvent("button_click_buy" + skinPrice[currentSkinIDOnClick].ToString(), "", "");
        }
        view.mainGoldCoinTxt.text = ctr.data.PlayerHaveGoldCoin.ToString();
        // Rescans ownership so the locks and the unowned list reflect the purchase.
        OnEnterFunc();
    }

    /// <summary>
    /// Syncs the UI to the skin centred in the scroll view. The block guarded by tempInt runs once
    /// per selection change. It stops the previous skin's idle animation, overlay and animator,
    /// restores that skin's lock sprite if it is still unowned, and then starts the new skin's idle
    /// animation. Everything after the block runs every frame, so the buttons follow changes in
    /// gold.
    /// </summary>
    private void currentCenterSkin(int index)
    {
        currentSkinIDOnClick = scrollView.GetActiveLogicIndex();
        #region 動物刷新
        if (tempInt != currentSkinIDOnClick)
        {
            //關閉隱藏狀態
            if (tempInt > -1)
            {
                idleAnima[tempInt].needPlay = false;
                canUnLockIMG[tempInt].gameObject.SetActive(false);
                allAnimator[tempInt].enabled = false;
                if (!PlayerPrefs.HasKey("CyberCatHasSkin_" + tempInt))
                {
                    allLockIMG[tempInt].sprite = view.lockIMG;
                }
            }

            tempInt = currentSkinIDOnClick;
            idleAnima[currentSkinIDOnClick].needPlay = true;
            if (!PlayerPrefs.HasKey("CyberCatHasSkin_" + currentSkinIDOnClick))
            {
                buySkinBtn.gameObject.SetActive(true);
                buySkinBtn.interactable = ctr.data.PlayerHaveGoldCoin >= skinPrice[currentSkinIDOnClick];
                if (buySkinBtn.interactable)
                {
                    allLockIMG[currentSkinIDOnClick].sprite = view.lockIMG;
                    canUnLockIMG[currentSkinIDOnClick].sprite = view.canUnlock;
                }
            }
        }
        #endregion 動物刷新
        useSkinBtn.interactable = CheckIfCanUse();
        // The special button appears only for skin 3, and only while it is unowned.
        specialBtn.gameObject.SetActive(currentSkinIDOnClick == 3 && !PlayerPrefs.HasKey("CyberCatHasSkin_3"));
        if (PlayerPrefs.HasKey("CyberCatHasSkin_" + currentSkinIDOnClick))
        {
            buySkinBtn.gameObject.SetActive(false);
            canUnLockIMG[currentSkinIDOnClick].gameObject.SetActive(false);
            allLockIMG[currentSkinIDOnClick].enabled = false;
            idleAnima[tempInt].needPlay = true;
            idleAnima[tempInt].isLock = false;
            canUseFrame.gameObject.SetActive(false);
            Light.enabled = true;
        }
        else
        {
            Light.enabled = false;
            canUseFrame.gameObject.SetActive(true);
            canUnLockIMG[currentSkinIDOnClick].gameObject.SetActive(true);
            allLockIMG[currentSkinIDOnClick].enabled = true;
            buySkinBtn.gameObject.SetActive(true);
            // Example: 500 gold on a skin priced 800 leaves Buy and the unlock frame disabled and
            // shows the cantBuy overlay. With 900 gold, both become interactable, the lock
            // animator starts and the canBuy overlay shows.
            buySkinBtn.interactable = (ctr.data.PlayerHaveGoldCoin >= skinPrice[currentSkinIDOnClick]);
            canUseFrame.interactable = buySkinBtn.interactable;

            if (buySkinBtn.interactable)
            {
                allAnimator[currentSkinIDOnClick].enabled = true;
                idleAnima[tempInt].isLock = true;
                canUnLockIMG[currentSkinIDOnClick].sprite = view.canBuy;
            }
            else
            {
                canUnLockIMG[currentSkinIDOnClick].sprite = view.cantBuy;
            }
        }
    }

    #region skin按鈕功能
    private void CheckSkinBtn()
    {

    }
    #endregion skin按鈕功能

    /// <summary>
    /// Equips a skin. A positive index replaces the centred id, while 0 or -1 keeps it. The choice
    /// is saved under CyberCatSkinIDOnUSe, the player sprite is reloaded, and the store and 7-day
    /// gift panels close before OnExitFunc handles a game-over return.
    /// </summary>
    public void OnClickSkinBtn(int index)
    {
        if (index > 0) currentSkinIDOnClick = index;
        ctr.data.currentSkinIDOnUse = currentSkinIDOnClick;
        PlayerPrefs.SetInt("CyberCatSkinIDOnUSe", ctr.data.currentSkinIDOnUse);
        ctr.player.GetPlayerSprite();
        panel.gameObject.SetActive(false);
        view.giftFor7DayPanel.gameObject.SetActive(false);
        OnExitFunc();
    }

    /// <summary>
    /// Restarts every legacy Animation under the object by setting each state's time to 0.01
    /// seconds and playing it. A null object is ignored.
    /// </summary>
    public static void ResetAnim(GameObject gameObj)
    {
        if (null == gameObj) return;
        Animation[] anims = gameObj.GetComponentsInChildren<Animation>();
        foreach (Animation anim in anims)
        {
            foreach (AnimationState state in anim)
            {
                state.time = 0.01f;
            }
            anim.Play();
        }
    }

    /// <summary>
    /// Shows the in-use marker when the centred skin is the equipped one. Returns true only for an
    /// owned skin that is not already equipped, which is what enables the Use button.
    /// </summary>
    private bool CheckIfCanUse()
    {
        haveSkinIMG.enabled = currentSkinIDOnClick == ctr.data.currentSkinIDOnUse;
        if (PlayerPrefs.HasKey("CyberCatHasSkin_" + currentSkinIDOnClick) && currentSkinIDOnClick != ctr.data.currentSkinIDOnUse)
        {
            return true;
        }
        return false;
    }

    private void WatchAdsAddGold()
    {
        ctr.ShowReward(new OnWatchAds(WatchDone));
    }

    /// <summary>
    /// Rewarded-ad callback. Only a completed watch raises the count toward the 10-watch limit,
    /// saves it under CyberCatAddGoldADs, adds 10 gold and calls OpenCanMove from the ad button's
    /// position.
    /// </summary>
    private void WatchDone(bool done)
    {
        if (done)
        {
            TrackEventPlugin.Instance.TrackEvent("button_click_freegold", "", "");
            ctr.data.adxAddgoldCount++;
            PlayerPrefs.SetInt("CyberCatAddGoldADs", ctr.data.adxAddgoldCount);
            ctr.AddPlayerGold(10);
            ctr.OpenCanMove(adsGold.transform.position, true, true);
        }
    }

    /// <summary>
    /// Returns true if any unowned skin from id 1 upward is affordable; id 0 is skipped. Example:
    /// with 250 gold and id 4 (price 200) unowned, it returns true.
    /// </summary>
    public bool CheckEnoughtMoney()
    {
        for (int i = 1; i < skinPrice.Count; i++)
        {
            int index = i;
            if (!PlayerPrefs.HasKey("CyberCatHasSkin_" + index) && ctr.data.PlayerHaveGoldCoin >= skinPrice[index])
            {
                return true;
            }
        }
        return false;
    }

    private void UseSkinAndTrack()
    {
        OnClickSkinBtn(-1);
        TrackEventPlugin.Instance.TrackEvent("button_click_changepifu", "", "");
    }
}
