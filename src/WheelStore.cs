/*
 * Drives a reel-style prize wheel: a row of prize images in the Pool container slides right across
 * the screen and stops on a prize chosen before the spin starts. OnClickBtn uses one of three
 * daily free spins or shows a rewarded ad. OnClickRound then draws giftName, counts the spin and
 * sets rdyRound. OnUpdateFunc moves and scales the items every frame, wraps items that leave on
 * the right, and starts GetResult when the chosen item reaches the centre window. The
 * CyberCatOnWheel flag stays at 1 while a spin is unresolved.
 */
using UnityEngine;
using UnityEngine.UI;

public class WheelStore : FuncControl
{
    private Text wheelTxt;
    private Text wheelTxt2;
    private Button getGiftBtn;
    private Image btnIMG;
    private Button close;
    private GridLayoutGroup contain;
    //決定在轉盤圖片上移動轉盤的時間
    private float timeCtr = 0;
    /// <summary>
    /// True from the end of OnClickRound until GetResult runs. While it is set, the reel moves and
    /// the spin button stays off.
    /// </summary>
    private bool rdyRound = false;
    /// <summary>
    /// False from the press until the result is found. The reel moves only while rdyRound is true
    /// and betDone is false.
    /// </summary>
    private bool betDone = false;
    /// <summary>
    /// Daily cap on spins, counted by todayWheelBetInt; free spins count toward it.
    /// </summary>
    private int giftMaxNum = 10;
    private Image lightRing;
    private int wheelOdds;
    /// <summary>
    /// Name of the pool child the reel must stop on, so pool children must be named to match, such
    /// as 1_Skin or Skin.
    /// </summary>
    private string giftName;
    private RectTransform tempTran;
    /// <summary>
    /// Seconds of spinning before a stop is allowed.
    /// </summary>
    private float endTime = 0;
    //機率
    /*
     1_Animal
     1_Skin
     2_Animal
     2_Skin
     Skin
     3_Animal
     3_Skin
     */

    //轉盤圖片
    private System.Collections.Generic.List<RectTransform> allItem = new System.Collections.Generic.List<RectTransform>();
    /// <summary>
    /// Reel speed in anchored-position units per second.
    /// </summary>
    private float wheelTime = 5000;
    //剩餘的皮膚id
    private System.Collections.Generic.List<int> dontHaveSkinID = new System.Collections.Generic.List<int>();
    /// <summary>
    /// Collects the pool items in sibling order and wires the open, spin and close buttons.
    /// </summary>
    public WheelStore(GameControll c) : base(c)
    {
        panel = view.menuView.Find("WheelBetPanel");
        contain = panel.Find("Pool").GetComponent<GridLayoutGroup>();

        for (int i = 0; i < contain.transform.childCount; i++)
        {
            allItem.Add(contain.transform.GetChild(i).GetComponent<RectTransform>());
        }
        funcBtn = view.wheelStoreBtn;
        funcBtn.onClick.AddListener(OnEnterFunc);
        wheelTxt = panel.Find("WheelBG/Text").GetComponent<Text>();
        wheelTxt2 = panel.Find("WheelBG/Text2").GetComponent<Text>();
        getGiftBtn = panel.Find("WheelBG").GetComponent<Button>();
        lightRing = panel.Find("LightRing").GetComponent<Image>();
        getGiftBtn.onClick.AddListener(OnClickBtn);
        btnIMG = getGiftBtn.GetComponent<Image>();
        close = panel.Find("Close").GetComponent<Button>();
        close.onClick.AddListener(OnExitFunc);
        if (ctr.data.wheeling == 1)
        {
            // Random.Range with int arguments excludes the upper bound, so a spin left unresolved
            // at the last run is compensated with 1 or 2 skin items.
            ctr.ChangeSkinItem(Random.Range(1, 3));
            PlayerPrefs.SetInt("CyberCatOnWheel", 0);
            ctr.data.wheeling = 0;
        }
    }

    /// <summary>
    /// 修改文字
    /// </summary>
    private void TxtChange()
    {
        // Example: after one free spin, todayFreeWheelInt is 1 and the badge shows 2. Once all
        // three free spins are used, the label switches to the ad prompt, or to the
        // come-back-tomorrow text once the cap is reached.
        if (ctr.data.todayFreeWheelInt < 3)
        {
            wheelTxt2.enabled = true;
            btnIMG.sprite = view.wheelFree;
            wheelTxt2.text = (3 - ctr.data.todayFreeWheelInt).ToString();
            wheelTxt.text = string.Format("免费次数：{0}/3,今日已{1}次", (3 - ctr.data.todayFreeWheelInt), ctr.data.todayWheelBetInt);
        }
        else
        {
            wheelTxt2.enabled = false;
            if (ctr.data.todayWheelBetInt < giftMaxNum)
            {
                btnIMG.sprite = view.wheelNormal;
                wheelTxt.text = string.Format("观看广告转动\n今日已{0}次", ctr.data.todayWheelBetInt);
            }
            else
            {
                btnIMG.sprite = view.wheelLock;
                wheelTxt.text = "请明日再来";
            }
        }
    }

    /// <summary>
    /// Sets betDone so the spin button can become interactable on the next update, and restores the
    /// starting speed.
    /// </summary>
    public override void OnEnterFunc()
    {
        betDone = true;
        wheelTime = 5000;
        TrackEventPlugin.Instance.TrackEvent("button_click_gift", "", "");
        TxtChange();
        panel.gameObject.SetActive(true);
    }

    public override void OnExitFunc()
    {
    }

    public override void OnUpdateFunc()
    {
        if (panel.gameObject.activeInHierarchy)
        {

            // The button stays off from the press through the spin (betDone is cleared on the
            // press) and once the daily cap is reached.
            if (ctr.data.todayWheelBetInt < giftMaxNum && !rdyRound && betDone)
            {
                getGiftBtn.interactable = true;
            }
            else
            {
                getGiftBtn.interactable = false;
            }
            if (!rdyRound || betDone) return;
            timeCtr += Time.deltaTime;
            // Speed steps down with elapsed time: 5000 for the first second, 3000 after 1 s, 2000
            // after 2 s and 1000 after 2.5 s.
            if (timeCtr > 2.5f)
            {
                wheelTime = 1000;
            }
            else if (timeCtr > 2f)
            {
                wheelTime = 2000;
            }
            else if (timeCtr > 1f)
            {
                wheelTime = 3000;
            }
            for (int i = 0; i < allItem.Count; i++)
            {
                allItem[i].anchoredPosition += Vector2.right * wheelTime * Time.deltaTime;
                //判定中間的道具是否要放大
                if (allItem[i].anchoredPosition.x > 160 && allItem[i].anchoredPosition.x < 540)
                {
                    // Items grow toward 1.5 times their size while inside 160 to 540, and shrink
                    // back toward normal scale between 540 and 940.
                    allItem[i].localScale = Vector2.Lerp(allItem[i].localScale, Vector2.one * 1.5f, 25 * Time.deltaTime);
                }
                else if (allItem[i].anchoredPosition.x >= 540 && allItem[i].anchoredPosition.x <= 940)
                {
                    allItem[i].localScale = Vector2.Lerp(allItem[i].localScale, Vector2.one, 25 * Time.deltaTime);
                }
                //時間一到，判定指到的數字
                if (timeCtr >= endTime && allItem[i].anchoredPosition.x >= 520 && allItem[i].anchoredPosition.x <= 541&& giftName == allItem[i].name)
                {
                    // The stop window from 520 to 541 is 21 units wide. At the final 1000 units
                    // per second and 60 frames per second, an item moves about 17 units per frame,
                    // so at that rate it cannot skip the window. Re-enabling the grid lets its
                    // layout place the items again.
                    contain.enabled = true;
                    betDone = true;
                    lightRing.color = Color.white;
                    ctr.StartCoroutine(GetResult(allItem[i].name));
                }
                if (allItem[i].anchoredPosition.x >= 1740)
                {
                    // An item at 1740 or beyond moves to the front of both the list and the
                    // sibling order, and is placed 400 units left of the item that was first, so
                    // the row loops.
                    AudioManager.Instance.OneShotSound(AudioManager.Instance.wheelRound);
                    tempTran = allItem[i];
                    allItem.Remove(tempTran);
                    allItem.Insert(0, tempTran);
                    tempTran.SetAsFirstSibling();
                    tempTran.anchoredPosition = new Vector2(allItem[1].anchoredPosition.x - 400, allItem[i].anchoredPosition.y);
                }
            }
        }
    }

    /// <summary>
    /// Dims the light ring, clears betDone to lock the button, and disables the grid so its layout
    /// stops overriding the hand-set positions. A free spin is counted and saved immediately;
    /// otherwise the spin starts from the ad callback.
    /// </summary>
    public override void OnClickBtn()
    {
        lightRing.color = new Color(1, 1, 1, 0.4f);
        betDone = false;
        contain.enabled = false;
        if (ctr.data.todayFreeWheelInt < 3)
        {
            ctr.data.todayFreeWheelInt++;
            PlayerPrefs.SetInt("CyberCatTodayFreeWheel", ctr.data.todayFreeWheelInt);
            ctr.StartCoroutine(OnClickRound());
        }
        else
        {
            ctr.ShowReward(new OnWatchAds(WatchAds));
        }
    }

    /// <summary>
    /// Ad callback that starts the spin and logs two events, one of which carries today's spin
    /// count.
    /// </summary>
    private void WatchAds(bool watchDone)
    {
        ctr.StartCoroutine(OnClickRound());
        TrackEventPlugin.Instance.TrackEvent("button_click_adsfhover", "adslihecish", ctr.data.todayWheelBetInt.ToString());
        TrackEventPlugin.Instance.TrackEvent("button_click_getadsgift", "", "");
    }

    public System.Collections.IEnumerator OnClickRound()
    {
        //剩餘的皮膚id
        dontHaveSkinID.Clear();
        //0,4,8,12剩下的就是隨機了所以不放進去
        for (var i = 0; i < 16; i++)
        {
            var index = i;
            if (!PlayerPrefs.HasKey("CyberCatHasSkin_" + index) && index != 0 && index != 4 && index != 8 && index != 12)
            {
                dontHaveSkinID.Add(index);
            }
        }
        yield return new WaitForSeconds(0.1f);

        if (dontHaveSkinID.Count < 1)
        {
            wheelOdds = Random.Range(0, 99);
        }
        else
        {
            wheelOdds = Random.Range(0, 100);
        }
        wheelOdds = Random.Range(0, 100);
        // Odds over wheelOdds 0 to 99: below 85 gives tier 1 (85%), 85 to 94 tier 2 (10%), 95 to
        // 97 tier 3 (3%), and 98 to 99 the whole-skin prize (2%). Within a tier, Animal comes up
        // one time in three. Example: 90 with a draw of 0 gives 2_Animal.
        if (wheelOdds < 85)
        {
            if (Random.Range(0, 3) == 0) giftName = "1_Animal";
            else giftName = "1_Skin";
        }
        else if (wheelOdds < 95)
        {
            if (Random.Range(0, 3) == 0) giftName = "2_Animal";
            else giftName = "2_Skin";
        }
        else if (wheelOdds < 98)
        {
            if (Random.Range(0, 3) == 0) giftName = "3_Animal";
            else giftName = "3_Skin";
        }
        else giftName = "Skin";
        // Rebuilt from the children so that the list order matches the current sibling order.
        allItem.Clear();
        for (int i = 0; i < contain.transform.childCount; i++)
        {
            allItem.Add(contain.transform.GetChild(i).GetComponent<RectTransform>());
        }
        // The spin is counted and the unresolved flag saved before the reel moves. Leaving
        // mid-spin still uses up the spin, and the constructor compensates for it on the next
        // start.
        ctr.data.todayWheelBetInt++;
        PlayerPrefs.SetInt("CyberCatTodayWheel", ctr.data.todayWheelBetInt);
        PlayerPrefs.SetInt("CyberCatOnWheel", 1);
        ctr.data.wheeling = 1;
        yield return new WaitForSeconds(0.1f);
        close.interactable = false;
        getGiftBtn.interactable = false;
        wheelTime = 5000;
        contain.enabled = false;
        timeCtr = 0;
        // Setting rdyRound last hands control to OnUpdateFunc with the timer and speed already
        // reset.
        rdyRound = true;
        endTime = 2.5f;
    }

    /// <summary>
    /// After a half-second pause, clears the spin state and awards the prize named by the stopped
    /// item. The number before the underscore is the amount, so 3_Skin gives 3 skin items. An
    /// animal prize turns into skin items when the controller reports every animal as owned. The
    /// plain Skin prize calls SkinStore.CheckSkin, which assumes ctr.skinFunc is a SkinStore.
    /// </summary>
    private System.Collections.IEnumerator GetResult(string name)
    {
        yield return new WaitForSeconds(0.5f);
        close.interactable = true;
        rdyRound = false;
        PlayerPrefs.SetInt("CyberCatOnWheel", 0);
        ctr.data.wheeling = 0;
        if (name.Contains("_Skin"))
        {
            int amount = int.Parse(name.Split('_')[0]);
            ctr.ChangeSkinItem(amount);
        }
        else if (name.Contains("_Animal"))
        {
            int amount = int.Parse(name.Split('_')[0]);
            if (ctr.CheckAnimalAllHave())
            {
                ctr.ChangeSkinItem(amount);
            }
            else
            {
                ctr.ChangeAnimalItem(amount);
            }
        }
        else
        {
            (ctr.skinFunc as SkinStore).CheckSkin();
        }
        TxtChange();
        ctr.SkinAnimalItemTxt();
    }
}
