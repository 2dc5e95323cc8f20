/*
 * Runs the start screen as a state-machine state that moves to the menu when the enter button is
 * clicked. The first visit logs a page view, ignores clicks until 0.2 seconds pass on this screen,
 * and also ignores them while the updater's CheckUpdate returns true. Once entered, later visits
 * skip straight to the menu.
 */
using UnityEngine;
using UnityEngine.UI;
public class StartScreen : FSMState
{
    [HideInInspector]
    public Button enterBtn;

    private float deltaTime;
    private bool canEnter;
    void Awake()
    {
        stateID = StateID.screen;
        AddTransition(Transition.clickEnter, StateID.Menu);
        canEnter = false;
        enterBtn.onClick.AddListener(ClickEnter);
    }
    public override void DoBeforeEntering()
    {
        mCTR.gameState = GameStateEnum.screen;

        // On later visits ClickEnter takes its first branch, which hides the screen and
        // transitions at once.
        if (GameControll.already1stLoad)
        {
            ClickEnter();
            return;
        }
        SingletonBase<TrackEventPlugin>.Instance.TrackEvent("page_view_start", "", "");
    }

    public override void DoBeforeLeaving()
    {
    }
    void Update()
    {
        if (mCTR.gameState == GameStateEnum.screen && !canEnter)
        {
            deltaTime += Time.deltaTime;
            // Once set, canEnter is never cleared here.
            if (deltaTime > 0.2f)
            {
                canEnter = true;
                deltaTime = 0;
            }
        }
    }
    public void ClickEnter()
    {
        if (GameControll.already1stLoad)
        {
            mCTR.view.ScreenChange(false);
        }
        else
        {
            if (SingletonBaseMono<Updater>.Instance.CheckUpdate() || !canEnter)
            {
                return;
            }
            SingletonBase<TrackEventPlugin>.Instance.TrackEvent("page_click_start", "", "");
            // Setting this flag is what makes every later entry skip the screen.
            GameControll.already1stLoad = true;
            mCTR.view.startScreen.GetComponent<Animator>().enabled = true;
            mCTR.view.startLogo.GetComponent<Animator>().enabled = true;
        }
        // Disabling the button keeps a second click from repeating the transition.
        enterBtn.interactable = false;
        mFsm.PerformTransition(Transition.clickEnter);
    }
}
