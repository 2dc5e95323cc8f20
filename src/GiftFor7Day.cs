/*
 * Runs a seven-day gift panel where one day can be claimed per calendar day, in order. Each
 * claimed day is recorded as a PlayerPrefs key built from giftKey plus the day index. A separate
 * flag and stored date track whether today's gift was already taken. OnEnterFunc rebuilds the
 * button states from those keys and opens the panel. GetGift pays the reward, writes the keys and
 * then calls OnEnterFunc again to refresh. After a claim, an ad can be watched once to pay that
 * day's gold again, and the entry button is hidden once day 6 is claimed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GiftFor7Day : FuncControl
{
    Button closeBtn;
    Button getGiftBtn;
    Button adsx2Btn;
    int btnIndex;
    Image tip;
    string giftKey = "CyberCatGift";
    List<Image> checkMask = new List<Image>();
    List<Image> checkHaveMark = new List<Image>();
    public GiftFor7Day(GameControll c) : base(c)
    {
        panel = view.giftFor7DayPanel;
        funcBtn = view.giftfor7Days;

        getGiftBtn = panel.Find("GetGoldBtn").GetComponent<Button>();
        adsx2Btn = panel.Find("Adsx2Gold").GetComponent<Button>();
        for (int i = 0; i < 7; i++)
        {
            // The index is copied on each pass so every listener passes its own day; capturing i
            // directly would pass 7 to every button.
            int index = i;
            view.giftListBtn.Add(view.giftFor7DayPanel.Find("GiftGrid").GetChild(index).GetComponent<Button>());
            view.giftListBtn[index].onClick.AddListener(() =>
            {
                GetGift($"{giftKey}{index}",index);
            });
            checkMask.Add(view.giftListBtn[index].transform.Find("GiftHasMask").GetComponent<Image>());
            checkHaveMark.Add(view.giftListBtn[index].transform.Find("HaveMark").GetComponent<Image>());
        }
        funcBtn.onClick.AddListener(OnEnterFunc);

        closeBtn = panel.Find("Close").GetComponent<Button>();
        closeBtn.onClick.AddListener(OnExitFunc);

        // The entry button disappears once the last day, index 6, has been claimed.
        funcBtn.gameObject.SetActive(!PlayerPrefs.HasKey("CyberCatGift6"));

        tip = view.menuView.Find("Gift7Day/CanGetGift").GetComponent<Image>();

        adsx2Btn.onClick.AddListener(WatchADsGetGold);
    }
    public override void OnEnterFunc()
    {
        SingletonBase<TrackEventPlugin>.Instance.TrackEvent("button_click_gaygift", "", "");
        if (PlayerPrefs.HasKey("CyberCat7DayGiftDate"))
        {
            data.get7dayGiftDate = PlayerPrefs.GetInt("CyberCat7DayGiftDate");
        }
        else
        {
            PlayerPrefs.SetInt("CyberCat7DayGiftDate", ctr.dateNowInt);
            data.get7dayGiftDate = ctr.dateNowInt;
        }

        if (PlayerPrefs.HasKey("CyberCat7DayGift"))
        {
            // dateNowInt and the stored date are compared as integers, and any later date clears
            // today's taken flag so the next day can open.
            if (ctr.dateNowInt > data.get7dayGiftDate)
            {
                data.isTakeGift = 0;
                PlayerPrefs.SetInt("CyberCat7DayGift", 0);
            }
            else
            {
                data.isTakeGift = PlayerPrefs.GetInt("CyberCat7DayGift");
            }
        }
        else
        {
            PlayerPrefs.SetInt("CyberCat7DayGift", 0);
            data.isTakeGift = 0;
        }

        getGiftBtn.interactable = false;
        // Claimed days are locked and marked. The first unclaimed day is enabled if it is day 0,
        // or if the day before it is claimed and nothing was taken today. The loop then points the
        // main get button at that day's click handler and stops, so later buttons keep their
        // earlier state.
        for (int i = 0; i < 7; i++)
        {
            int index = i;
            if (PlayerPrefs.HasKey($"{giftKey}{index}"))
            {
                view.giftListBtn[i].interactable = false;
                checkMask[i].enabled = true;
                checkHaveMark[i].enabled = true;
            }
            else
            {
                if (index > 0)
                {
                    view.giftListBtn[i].interactable = PlayerPrefs.HasKey($"{giftKey}{index - 1}") && ctr.data.isTakeGift == 0;
                }
                else
                {
                    view.giftListBtn[i].interactable = true;
                }
                checkMask[i].enabled = !view.giftListBtn[i].interactable;
                if (view.giftListBtn[i].interactable)
                {                
                    btnIndex = i;
                    getGiftBtn.interactable = true;
                    getGiftBtn.onClick.RemoveAllListeners();
                    getGiftBtn.onClick.AddListener(view.giftListBtn[i].onClick.Invoke);
                    break;
                }
            }
        }
        ctr.ShowBANNER();
        panel.gameObject.SetActive(true);
        // The double-gold ad shows only after today's claim, only while Addx2Gold has not set the
        // stored flag to -1 (a missing key reads as 0), and only when the day last found available
        // is below 6. btnIndex keeps its value when no day is available, so after a claim it still
        // names the day just claimed.
        adsx2Btn.gameObject.SetActive(
            PlayerPrefs.GetInt("CyberCatTodayx2Gift") > -1 &&
            data.isTakeGift != 0 &&
            btnIndex < 6
            );
        getGiftBtn.gameObject.SetActive(data.isTakeGift == 0);
    }
    public override void OnExitFunc()
    {
        SingletonBaseMono<AdsControl>.Instance.DisposeBannersAD();
    }
    public override void OnClickBtn()
    {
    }
    void WatchADsGetGold()
    {
        ctr.ShowReward(Addx2Gold);
    }
    void Addx2Gold(bool done)
    {
        if (done)
        {
            SingletonBase<TrackEventPlugin>.Instance.TrackEvent("button_click_adsx14", "", "");
            // This pays 20 + day × 10, the same amount GetGift paid for that day; for example, day
            // 3 pays 50 again.
            ctr.AddPlayerGold(20 + data.todayx2Gift * 10);
            // The value -1 keeps the ad button hidden on later openings.
            PlayerPrefs.SetInt("CyberCatTodayx2Gift", -1);
            panel.gameObject.SetActive(false);
            adsx2Btn.gameObject.SetActive(false);
        }
    }
    public override void OnUpdateFunc()
    {
        if (ctr.gameState == GameStateEnum.MENU)
        {
            // The menu badge shows while today's gift is still unclaimed.
            tip.enabled = data.isTakeGift == 0;
        }
    }
    void GetGift(string key,int index)
    {
        SingletonBase<TrackEventPlugin>.Instance.TrackEvent("button_click_getdaygift", "", "");
        PlayerPrefs.SetInt(key, index);
        // Days 0 to 5 pay 20 + index × 10 gold (20 up to 70) and remember the day for the
        // double-gold ad. Day 6 instead grants skin 3 and closes the panel.
        if (index < 6)
        {
            data.todayx2Gift = index;
            PlayerPrefs.SetInt("CyberCatTodayx2Gift", data.todayx2Gift);
            ctr.AddPlayerGold(20 + index *10) ;
            AudioManager.Instance.OneShotSound(AudioManager.Instance.getItem);
            ctr.OpenCanMove(view.giftListBtn[index].transform.position, true, true);
        }
        else
        {
            PlayerPrefs.SetInt("CyberCatHasSkin_3", 0);
            ctr.GetSkinMsgOut(3);
            panel.gameObject.SetActive(false);
        }
        PlayerPrefs.SetInt("CyberCatSkinNum", data.skinItemNum);
        PlayerPrefs.SetInt("CyberCatAnimalNum", data.animalItemNum);
        checkMask[index].enabled = true;
        checkHaveMark[index].enabled = true;
        // Marking today as taken, with today's date, blocks the next day until dateNowInt moves
        // past this date.
        PlayerPrefs.SetInt("CyberCat7DayGift",1);
        ctr.data.isTakeGift =1;
        PlayerPrefs.SetInt("CyberCat7DayGiftDate",ctr.dateNowInt);
        ctr.SkinAnimalItemTxt();

        // Re-runs OnEnterFunc so the buttons reflect the claim just made; this also reopens the
        // panel, which the last day's skin message replaces, so it is closed again then.
        OnEnterFunc();
        panel.gameObject.SetActive(index < 6);
        funcBtn.gameObject.SetActive(!PlayerPrefs.HasKey("CyberCatGift6"));
        tip.enabled = ctr.dateNowInt > data.get7dayGiftDate;

    }
}
