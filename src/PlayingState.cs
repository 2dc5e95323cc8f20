/*
 * Runs the in-play state. Each frame it cycles a set of renderers through a fixed color sequence
 * and tints nearby fog to match. It also steps every entry in funcControlList. While the shared
 * state is PLAY, it also leapfrogs two background blocks upward as the player climbs. Entering
 * shows first-run hints and may show a full-screen ad. Backgrounding the app mid-run presses the
 * ad pause button.
 */
using System.Collections.Generic;
using System.Security;
using UnityEngine;
using BlendModes;

public class PlayingState : FSMState
{
    public List<SpriteRenderer> pinkeColorList = new List<SpriteRenderer>();
    private List<Color> temp = new List<Color>();
    public List<SpriteRenderer> fogColorList = new List<SpriteRenderer>();
    public List<BlendModeEffect> blendColorList = new List<BlendModeEffect>();
    /// <summary>
    /// Index into colorList for the next renderer during Awake, reset to 0 after each full pass.
    /// </summary>
    int colorIndex = 0;
    List<Color> colorList = new List<Color>();
    float changTime = 2;
    Color tran = new Color(1, 1, 1, 0);
    private void Awake()
    {
        colorList.Add(Color.white);
        colorList.Add(Color.green);
        colorList.Add(Color.yellow);
        colorList.Add(Color.red);
        colorList.Add(Color.blue);
        colorList.Add(Color.cyan);
        colorList.Add(Color.green);
        colorList.Add(Color.yellow);
        stateID = StateID.Play;
        AddTransition(Transition.GameOver, StateID.Over);
        AddTransition(Transition.ClickAdButton, StateID.ad);

        // Gives renderers starting colors from colorList in order, wrapping after eight: with ten
        // renderers, the ninth and tenth get white and green again. temp records each starting
        // color as that renderer's current stage for ChangeColor.
        for (int i = 0; i < pinkeColorList.Count; i++)
        {
            pinkeColorList[i].color = colorList[colorIndex];
            temp.Add(colorList[colorIndex]);
            colorIndex++;
            if(colorIndex % colorList.Count == 0)
            {
                colorIndex = 0;
            }
        }
    }

    public override void DoBeforeEntering()
    {
        mCTR.view.mainGoldCoinTxt.gameObject.SetActive(false);
        mCTR.gameState = GameStateEnum.PLAY;
        mCTR.view.gameView.gameObject.SetActive(true);
        mCTR.view.floorTxt.enabled = true;

        // A zero isFirstIn means a first run, so the start hints and learn object are shown.
        if(mCTR.data.isFirstIn == 0){
            mCTR.view.startCan.gameObject.SetActive(true);
            mCTR.view.startCoin.gameObject.SetActive(true);
            mCTR.player.learn.gameObject.SetActive(true);
        }

        //插屏广告
        if(GameDataBase.gameScore5Count >= 2){
            GameDataBase.gameScore5Count = 0;
            mCTR.ShowFullScreen();
        }

        // Marks the first run as done both in memory and in PlayerPrefs, so later sessions skip
        // the hints.
        mCTR.data.isFirstIn = 1;
        PlayerPrefs.SetInt("CyberCatFirst",1);
    }

    private void Update()
    {
        ChangeColor();
        // Color cycling and funcControlList updates run every frame; background, enemy and volume
        // color updates only while PLAY.
        if (mCTR.gameState == GameStateEnum.PLAY)
        {
            ChangeSceneBG();
            mCTR.TopEnemyLive();
            mCTR.ChangeVolColor();

        }
        for (int i = 0; i < mCTR.funcControlList.Count; i++)
        {
            mCTR.funcControlList[i].OnUpdateFunc();
        }

        
    }

    public override void DoBeforeLeaving()
    {
       
    }
    Transform tempBG;
    private void ChangeSceneBG()
    {
        // Once the player is more than 30 units above block 0, that block jumps 180 up and the two
        // swap slots. Block 0 is then always the lower one. Example: block 0 at y 0, player at y
        // 31: block 0 moves to 180 and becomes block 1.
        if(mCTR.player.transform.position.y > mCTR.view.bgtran[0].transform.position.y+30f) {
            mCTR.view.bgtran[0].transform.position += new Vector3(0, 180, 0);

            tempBG = mCTR.view.bgtran[0];
            mCTR.view.bgtran[0] = mCTR.view.bgtran[1];
            mCTR.view.bgtran[1] = tempBG;
            // Sorting layers are set by child order. Child i and its children in the moved block
            // get layer name i+1, and those in the other block get i+5. So child 0 is named "1"
            // above and "5" below.
            for (int i = 0; i < mCTR.view.bgtran[1].childCount; i++)
            {
                int sortingLayer = i + 1;
                mCTR.view.bgtran[1].GetChild(i).GetComponent<SpriteRenderer>().sortingLayerName = "" + sortingLayer;
                mCTR.view.bgtran[0].GetChild(i).GetComponent<SpriteRenderer>().sortingLayerName = "" + (sortingLayer + 4);
                for(int j = 0; j < mCTR.view.bgtran[1].GetChild(i).childCount; j++)
                {
                    mCTR.view.bgtran[1].GetChild(i).GetChild(j).GetComponent<SpriteRenderer>().sortingLayerName = "" + sortingLayer;
                    mCTR.view.bgtran[0].GetChild(i).GetChild(j).GetComponent<SpriteRenderer>().sortingLayerName = "" + (sortingLayer + 4);
                }
            }
            
        }
        
    }
    private void ChangeColor()
    {
        for(int i = 0; i < pinkeColorList.Count; i++)
        {
            // temp holds the color each renderer has reached. The cycle runs white, green, yellow,
            // red, blue, cyan, then back to white. Each frame moves the color toward the next one
            // by changTime times frame time.
            if (temp[i] == Color.white)
            {
                pinkeColorList[i].color = Color.Lerp(pinkeColorList[i].color, Color.green,changTime * Time.deltaTime);
                // Color's equality tolerates tiny differences, so the eased color counts as
                // arrived once it is close enough, and the stage advances.
                if(pinkeColorList[i].color == Color.green)
                {
                    temp[i] = Color.green;
                }
            }
            else if (temp[i] == Color.green)
            {
                pinkeColorList[i].color = Color.Lerp(pinkeColorList[i].color, Color.yellow, changTime * Time.deltaTime);
                if (pinkeColorList[i].color == Color.yellow)
                {
                    temp[i] = Color.yellow;
                }
            }
            else if (temp[i] == Color.yellow)
            {
                pinkeColorList[i].color = Color.Lerp(pinkeColorList[i].color, Color.red, changTime * Time.deltaTime);
                if (pinkeColorList[i].color == Color.red)
                {
                    temp[i] = Color.red;
                }
            }
            else if (temp[i] == Color.red)
            {
                pinkeColorList[i].color = Color.Lerp(pinkeColorList[i].color, Color.blue, changTime * Time.deltaTime);
                if (pinkeColorList[i].color == Color.blue)
                {
                    temp[i] = Color.blue;
                }
            }
            else if (temp[i] == Color.blue)
            {
                pinkeColorList[i].color = Color.Lerp(pinkeColorList[i].color, Color.cyan, changTime * Time.deltaTime);
                if (pinkeColorList[i].color == Color.cyan)
                {
                    temp[i] = Color.cyan;
                }
            }
            else if (temp[i] == Color.cyan)
            {
                pinkeColorList[i].color = Color.Lerp(pinkeColorList[i].color, Color.white, changTime * Time.deltaTime);
                if (pinkeColorList[i].color == Color.white)
                {
                    temp[i] = Color.white;
                }
            }
            // Fog and blend overlay follow a renderer's color only within 15 units of the player's
            // height. fogColorList and blendColorList are indexed alongside pinkeColorList, so
            // they need at least as many entries.
            if(Mathf.Abs(fogColorList[i].transform.position.y - mCTR.player.transform.position.y) < 15f)
            {
                fogColorList[i].color = Color.Lerp(fogColorList[i].color, pinkeColorList[i].color, 2 * Time.deltaTime);
                blendColorList[i].OverlayColor = pinkeColorList[i].color;
            }
            else
            {
                // Out of range, fog is set fully transparent, skipping the write if alpha is
                // already zero.
                if(fogColorList[i].color.a != 0)
                    fogColorList[i].color = tran;
            }
        }

    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            if (mCTR.gameState == GameStateEnum.PLAY && mCTR.backToBG == false && mCTR.bannerPause == false && mCTR.player.currentLineID > 0 && mCTR.player.deadScore < mCTR.data.currentScore)
            {
                // backToBG is set before the click, so PauseState.DoBeforeEntering, if reached,
                // skips the banner.
                mCTR.backToBG = true;
                mCTR.view.adPauseBtn.onClick.Invoke();

            }
        }
       

    }
}
