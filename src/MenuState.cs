/*
 * Runs the main-menu state. Entering resets the run's score, sets the shared game state to MENU
 * and refreshes ads, best score and skin text. It then either shows the menu panel with a home
 * page-view event or, on a restart, only switches music. While the state is MENU, each frame
 * refreshes the coin text and handles a two-press Escape quit.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuState : FSMState
{
    private void Awake()
    {
        stateID = StateID.Menu;
        AddTransition(Transition.ClickStartGameButton, StateID.Play);
    }

    public override void DoBeforeEntering()
    {
        // Sets normal time so the menu never starts frozen at a zero time scale.
        Time.timeScale = 1;
        mCTR.view.playerIdle.SetActive(false);

        //更新广告显示状况
        mCTR.LoadALLADs();

        mCTR.data.currentScore = 0;
        mCTR.gameState = GameStateEnum.MENU;
        mCTR.view.menuBestScore.text = mCTR.data.bestScore.ToString();
        // When a restart is flagged, the menu panel and page-view event are skipped and only the
        // music changes.
        if (!GameControll.needRestartStatic)
        {
            SingletonBase<TrackEventPlugin>.Instance.TrackEvent("page_view_home", "", "");
            mCTR.view.MenuPanelChange(true);
        }
        else
        {
            AudioManager.Instance.ChangeMusic(true);
        }
        mCTR.SkinAnimalItemTxt();
    }

    float quitDelta;
    bool needQuit;
    private void Update()
    {
        if (mCTR.gameState == GameStateEnum.MENU)
        {
            mCTR.view.mainGoldCoinTxt.text = mCTR.data.PlayerHaveGoldCoin.ToString();
            //退出
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape can arm or trigger quitting only while the skin, settings and
                // giftFor7DayPanel panels are all hidden.
                if(!mCTR.view.skinPanel.gameObject.activeInHierarchy && !mCTR.view.settingPanel.gameObject.activeInHierarchy &&!mCTR.view.giftFor7DayPanel.gameObject.activeInHierarchy)
                {
                    if (!needQuit)
                    {
                        mCTR.AdswrongTip("再次点击退出");
                        needQuit = true;
                    }
                    else
                    {
                        Application.Quit();
                    }
                }
                
            }
            // The armed quit lasts about one second: quitDelta grows by frame time and disarms
            // once past 1, so only a second Escape within that window reaches Application.Quit.
            if (needQuit)
            {
                quitDelta += Time.deltaTime;
                if (quitDelta > 1)
                {
                    needQuit = false;
                    quitDelta = 0;
                }
            }
        }



    }
    public override void DoBeforeLeaving()
    {
        // A quit armed on this visit ends with it, so the next visit asks again.
        needQuit = false;
        quitDelta = 0;
        AudioManager.Instance.ChangeMusic(false);
        mCTR.view.MenuPanelChange(false);
    }

}
