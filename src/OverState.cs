/*
 * Runs the game-over state. Entering shows the over view, switches the canvas to overlay, makes
 * the floor text opaque, then either spends a revive card or checks for an ad. Leaving restores
 * the half-transparent text and camera canvas and hides both panels.
 */
using UnityEngine;
using UnityEngine.UI;

public class OverState : FSMState
{
    private Color deadTxtColor = new Color(1,1,1, 0.5f);
    private void Awake()
    {
        stateID = StateID.Over;
        AddTransition(Transition.ClickStartGameButton, StateID.Play);
        AddTransition(Transition.ClickMainBtn, StateID.Menu);
    }

    public override void DoBeforeEntering()
    {
        mCTR.view.overView.gameObject.SetActive(true);
        mCTR.gameState = GameStateEnum.OVER;
        mCTR.view.floorTxt.color = Color.white;
        mCTR.view.gameCanvas.renderMode = RenderMode.ScreenSpaceOverlay;

        // A held revive card is consumed at once, and no ad is offered.
        if (mCTR.data.playerReviveCard > 0)
        {
            mCTR.data.playerReviveCard--;
            mCTR.PlayerHaveReviveCard();
            mCTR.view.gameReviveIMG.enabled = false;
        }
        else
        {
            CheckAds();
        }
    }

    public override void DoBeforeLeaving()
    {
        mCTR.view.floorTxt.color = deadTxtColor;
        mCTR.view.gameCanvas.renderMode = RenderMode.ScreenSpaceCamera;
        mCTR.view.overView.gameObject.SetActive(false);
        mCTR.view.overPanel.gameObject.SetActive(false);
    }

    private void CheckAds()
    {
        // With an ad, only the dead-ad panel shows. Without one, the over panel shows and the
        // give-up button's click handlers fire as if tapped.
        if (mCTR.GetAds())
        {
            mCTR.view.overPanel.gameObject.SetActive(false);
            mCTR.view.deadAdPanel.gameObject.SetActive(true);
        }
        else
        {
            mCTR.view.deadAdPanel.gameObject.SetActive(false);
            mCTR.view.overPanel.gameObject.SetActive(true);
            mCTR.view.giveUpGame.onClick.Invoke();
        }
    }


}
