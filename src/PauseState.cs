/*
 * Freezes play for the ad state: time scale is 0 on entering and back to 1 on leaving, and a
 * banner shows only if backToBG is not set.
 */
using UnityEngine;

public class PauseState : FSMState
{
    private void Awake()
    {
        stateID = StateID.ad;
        AddTransition(Transition.ClickContinueButton, StateID.Play);
    }

    public override void DoBeforeEntering()
    {
        Time.timeScale = 0;
        mCTR.gameState = GameStateEnum.ad;
        mCTR.view.ADPanelChange(true);
        if (!mCTR.backToBG)
        {
            mCTR.bannerPause = true;
            mCTR.ShowBANNER();
        }
    }
    public override void DoBeforeLeaving()
    {
        Time.timeScale = 1;
        mCTR.view.ADPanelChange(false);
    }



}
