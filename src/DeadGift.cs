/*
 * Runs a repeatable end-of-game gold reward with a cooldown after each claim. The constructor
 * wires the over-panel button, and Init restarts the day's claim count when the controller reports
 * a new date; Init also runs on every OnEnterFunc. Each frame, OnUpdateFunc compares the seconds
 * since the last claim with the cooldown for the current claim count, and locks the button behind
 * a countdown until that cooldown passes. OnClickBtn pays gold through GetGift, raises the count
 * (capped at 8) and stores the count and claim time in PlayerPrefs.
 */
using System;
using UnityEngine;

public class DeadGift : FuncControl
{
    double deltaTime;
    double timerSec;
    GameObject goldTip;
    TimeSpan ts;
    public DeadGift(GameControll c) : base(c)
    {
        panel = view.overPanel;
        funcBtn = view.deadGiftBtn;
        funcBtn.onClick.AddListener(OnClickBtn);
        timerSec = ctr.st.TotalSeconds;
        goldTip = view.overView.Find("BG/AddGoldTip").gameObject;
        Init();
    }
    void Init()
    {
        // On a new day the claim count restarts at 0 and the cooldown clock restarts from the
        // controller's stored time, so the first cooldown of the day is measured from now.
        if (ctr.CheckIsNewDate())
        {
            timerSec = ctr.st.TotalSeconds;
            PlayerPrefs.SetString("CyberCatSecond", timerSec.ToString("F0"));
            data.todayDeadGiftIndex = 0;
            data.todayDeadGiftDate = timerSec;
        }
    }
    public override void OnEnterFunc()
    {
        Init();
        SingletonBase<TrackEventPlugin>.Instance.TrackEvent("page_view_jiesuan","","");
    }
    public override void OnExitFunc()
    {
    }
    public override void OnClickBtn()
    {
        SingletonBase<TrackEventPlugin>.Instance.TrackEvent("button_click_getjsift", "", "");
        GetGift();
        data.todayDeadGiftIndex++;
        // The cap means the cooldown table is read only at indexes 0 to 8, and the top reward tier
        // repeats.
        if (data.todayDeadGiftIndex > 8)
        {
            data.todayDeadGiftIndex = 8;
        }
        PlayerPrefs.SetInt("CyberCatTodayDeadGift", data.todayDeadGiftIndex);
        // This is seconds since 1970-01-01, taken from local DateTime.Now, and it becomes the
        // start of the next cooldown.
        ctr.st = System.DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0);
        data.todayDeadGiftDate = ctr.st.TotalSeconds;
        PlayerPrefs.SetString("CyberCatSecond", data.todayDeadGiftDate.ToString("F0"));
        funcBtn.gameObject.SetActive(false);
        // The tip shown by GetGift is removed 1.5 seconds later.
        GameObject.Destroy(goldTip, 1.5f);
    }
    public override void OnUpdateFunc()
    {
        ctr.st = System.DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0);
        timerSec = ctr.st.TotalSeconds;
        if (panel.gameObject.activeInHierarchy)
        {
            if (timerSec - data.todayDeadGiftDate < data.todayDeadGiftTimeFreezed[data.todayDeadGiftIndex])
            {
                funcBtn.interactable = false;
                // This is the remaining seconds. Convert.ToInt32 rounds, and the text is unpadded,
                // so 3725 seconds shows as "1:2:5".
                deltaTime = data.todayDeadGiftTimeFreezed[data.todayDeadGiftIndex] - (timerSec - data.todayDeadGiftDate);
                ts = new TimeSpan(0, 0, Convert.ToInt32(deltaTime));
                view.deadGiftTxt.text = string.Format("{0}:{1}:{2}", ts.Hours, ts.Minutes, ts.Seconds);
                view.deadGiftTxt.enabled = true;
            }
            else
            {
                view.deadGiftTxt.enabled = false;
                funcBtn.interactable = true;
            }
        }
    }
    void GetGift()
    {
        int addNum = 0;
        // Rewards depend on how many claims were already made today: 0→10, 1→20, 2–3→30, 4–5→50, 6
        // or more→100. GetGift runs before the count is raised, so the first claim of a day pays
        // 10.
        if (data.todayDeadGiftIndex == 0)
        {
            addNum = 10;
        }
        else if (data.todayDeadGiftIndex == 1)
        {
            addNum = 20;
        }
        else if (data.todayDeadGiftIndex <= 3)
        {
            addNum = 30;
        }
        else if (data.todayDeadGiftIndex <= 5)
        {
            addNum = 50;
        }
        else
        {
            addNum = 100;
        }
        ctr.AddPlayerGold(addNum);
        goldTip.GetComponentInChildren<UnityEngine.UI.Text>().text = addNum.ToString();
        goldTip.SetActive(true);
        ctr.playerhavecoinTemp += addNum;
        view.mainGoldCoinTxt.text = data.PlayerHaveGoldCoin.ToString();
        AudioManager.Instance.OneShot2Sound(AudioManager.Instance.getItem);
        view.deadStoreRedtip.enabled = (ctr.skinFunc as SkinStore).CheckEnoughtMoney();

    }
}
