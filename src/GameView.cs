/*
 * Holds references to the game's UI objects in public fields for other scripts, and switches whole
 * panels on and off. Fields without HideInInspector are set in the Inspector. Nearly all hidden
 * ones are filled once in Awake by GetObj. It finds each object by a child path under this object,
 * under the menuView, gameView and overView roots it finds first, or under the Inspector-assigned
 * pausePanel, gamePanel and overPanel. Those three must be assigned before Awake runs. The
 * ...Change methods only call SetActive.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameView : MonoBehaviour
{
    public Material grayShader;

    //主panel
    public Transform menuPanel;
    /// <summary>
    /// Set in the Inspector. GetObj finds Canvas, ScoreCanvas, ReviveCard and SceneGroup/EnemyGroup
    /// beneath it, so leaving it unassigned breaks Awake.
    /// </summary>
    public Transform gamePanel;
    /// <summary>
    /// Set in the Inspector. It holds the three pause buttons that GetObj reads, and it is what
    /// ADPanelChange shows or hides.
    /// </summary>
    public Transform pausePanel;
    /// <summary>
    /// Set in the Inspector. Most death-screen widgets are found under it, while the ad panel lives
    /// under overView instead.
    /// </summary>
    public Transform overPanel;


    #region 换皮
    /// <summary>
    /// Sprites assigned in the Inspector for other code to swap onto images; GetObj leaves them
    /// alone.
    /// </summary>
    public Sprite lockIMG;
    public Sprite unLockIMG;
    public Sprite canUnlock;
    public Sprite cantUnLock;
    public Sprite canBuy, cantBuy;
    #endregion

    //皮肤
    public GameObject skinStore7dayGiftGold;

    #region 开始界面
    /// <summary>
    /// ScreenChange toggles these through their GameObjects.
    /// </summary>
    public Animator startScreen;
    public Animator startLogo;
    #endregion

    #region 主界面的按钮
    /// <summary>
    /// HideInInspector keeps these public for other scripts but out of the Inspector; whatever they
    /// held is overwritten in Awake.
    /// </summary>
    [HideInInspector]
    public Transform menuView;
    [HideInInspector]
    public Button playBtn;//游戏开始按钮
    [HideInInspector]
    public Button settingBtn;//设置按键
    [HideInInspector]
    public Button skinStoreBtn;//皮肤商城按钮
    [HideInInspector]
    public Button wheelStoreBtn;//命运轮盘商店
    [HideInInspector]
    public Transform settingPanel;//设置面板
    [HideInInspector]
    public Transform skinPanel;//皮肤商店面板
    [HideInInspector]
    public Transform giftFor7DayPanel;//7天礼秦面板
    [HideInInspector]
    public Text menuBestScore;//主界面最高记录
    [HideInInspector]
    public Button giftfor7Days;//7天有礼按钮
    [HideInInspector]
    public Button creditBtn;
    /// <summary>
    /// Unlike its neighbours, GetObj never fills this; it starts as an empty list.
    /// </summary>
    [HideInInspector]
    public List<Button> giftListBtn = new List<Button>();

    [HideInInspector]
    public Image skinProcess;
    [HideInInspector]
    public Image animalProcess;
    [HideInInspector]
    public Transform skinProcessOBJ;
    [HideInInspector]
    public Transform animaProcessOBJ;
    [HideInInspector]
    public Text skinNumTxt;
    [HideInInspector]
    public Text animalNumTxt;
    [HideInInspector]
    public Button getSkinItemBtn;
    [HideInInspector]
    public Button getAnimalItemBtn;
    [HideInInspector]
    public Button rankbtn;//排行榜
    /// <summary>
    /// Wheel sprites come from the Inspector, not from GetObj.
    /// </summary>
    public Sprite wheelFree;
    public Sprite wheelNormal;
    public Sprite wheelLock;

    //获得皮肤的预览
    [HideInInspector]
    public Image itemTxt;
    [HideInInspector]
    public Image itemIMG;
    [HideInInspector]
    public Text getItemsNumTxt;
    [HideInInspector]
    public Transform getSthItemPanel;
    [HideInInspector]
    public Transform getItemsBG;
    [HideInInspector]
    public Transform getSkinBG;
    /// <summary>
    /// Inspector sprites for the item preview, with one skin and one animal version of each.
    /// </summary>
    public Sprite skinitemIMG;
    public Sprite animaItemIMg;
    public Sprite skinItemTxt;
    public Sprite animalItemTxt;
    [HideInInspector]
    public Image getSkinIMG;
    [HideInInspector]
    public Image cardAniSpr;
    [HideInInspector]
    public Image cardAniSpr2;
    /// <summary>
    /// Not found by path: GetObj takes it as the parent of cardAniSpr2, which is the CardGiftBG
    /// object that holds both card images.
    /// </summary>
    [HideInInspector]
    public Transform cardAniPar;
    [HideInInspector]
    public Button useThisSkinBtn;
    [HideInInspector]
    public Toggle musicTog;
    [HideInInspector]
    public Toggle effectTog;
    [HideInInspector]
    public Text mainGoldCoinTxt;
    public GameObject startCoin,startCan;
    #endregion

    #region 游戏进行中的UI
    public ParticleSystem fireWork,lastScoreFireWork,todayFireWork;

    public Sprite goldSpr;
    public Sprite catCanSpr;

    /// <summary>
    /// Visible in the Inspector, but GetObj replaces it with Canvas/GameView under this object, so
    /// an Inspector value does not survive Awake.
    /// </summary>
    public Transform gameView;
    [HideInInspector]
    public Button adPauseBtn, pauseToPlay, pauseToMain, pauseToRestart;
    [HideInInspector]
    public Transform enemyGroup;
    [HideInInspector]
    public Text floorTxt;
    [HideInInspector]
    public Canvas gameCanvas;
    [HideInInspector]
    public RectTransform warnning;

    [HideInInspector]
    public Text bestScoreMark, todayBestMark, lastmark;
    /// <summary>
    /// Each Animator is on the parent of the matching marker Text, under gamePanel/ScoreCanvas.
    /// </summary>
    [HideInInspector]
    public Animator bestMarkAni, todayBestMarkAni, lastMarkAni;

    [HideInInspector]
    public Button deadGiftBtn; //死亡界面复活按钮

    [HideInInspector]
    public Image downIMG, downHoldIMG;

    [HideInInspector]
    public Image gameReviveIMG;
    /// <summary>
    /// reviveCard is under gamePanel, while catCanGrid is found under gameView at ReWard/Contain,
    /// next to gameReviveIMG.
    /// </summary>
    [HideInInspector]
    public Transform reviveCard, catCanGrid; //复活卡牌节点
    /// <summary>
    /// Card animation frame lists set in the Inspector.
    /// </summary>
    public List<Sprite> cardAni;
    public List<Sprite> cardAni2;
    
    [HideInInspector]
    public Transform gameGoldTran;
    [HideInInspector]
    public Text gameGoldCoinTxt;
    #endregion

    #region 游戏结束时的UI
    /// <summary>
    /// Like gameView, this is replaced in Awake with Canvas/OverView under this object.
    /// </summary>
    public Transform overView;
    [HideInInspector]
    public Transform deadAdPanel;
    [HideInInspector]
    public Button watchRewardAds;
    [HideInInspector]
    public Button giveUpGame;

    [HideInInspector]
	public Button backToMainBtn;
	[HideInInspector]
	public Button restartBtn;
	[HideInInspector]
	public Button shareBtn;
	[HideInInspector]
	public Text bestScore;
	[HideInInspector]
	public Text currentScore;
    [HideInInspector]
    public Text deadGiftTxt;
    /// <summary>
    /// This is the BestScoreIMG object that also parents bestScore, so deactivating it hides that
    /// text too.
    /// </summary>
    [HideInInspector]
    public GameObject bestBanner;
    [HideInInspector]
    public GameObject currentBestBanner;//死亡界面当前最高分牌子
    [HideInInspector]
    public GameObject playerIdle;

    [HideInInspector]
    public Button deadRankbtn;//排行榜
    [HideInInspector]
    public Text deadGoldCoinTxt;
    public Text shareScore;
    public Image shareBG;
    public Transform deadGold;
    [HideInInspector]
    public Text deadPlayerHaveGoldCoinTxt;
    [HideInInspector]
    public Button adsGoldx2Btn;//看完广告后金币X2
    //保存分享图的按钮
    public GameObject closeShareBG, erweima;
    [HideInInspector]
    public Button deadStoreBtn;
    /// <summary>
    /// Found relative to deadStoreBtn, so GetObj must assign the button first.
    /// </summary>
    [HideInInspector]
    public Image deadStoreRedtip;
    #endregion

    #region 作弊UI
    /// <summary>
    /// Every cheat widget is found under gameView/Cheat, the same object as cheatPanel, so
    /// deactivating cheatPanel hides them all.
    /// </summary>
    [HideInInspector]
    public Transform cheatPanel;
    [HideInInspector]
    public Button add20Score;
    [HideInInspector]
    public Button remove10Score;
    [HideInInspector]
    public Button addTopKill;
    [HideInInspector]
    public Button wudi;
    [HideInInspector]
    public Button xinpian;
    [HideInInspector]
    public Button catCan10;
    [HideInInspector]
    public Button deletScore;
    [HideInInspector]
    public Button addSkinItem;
    [HideInInspector]
    public Button addAnimalItem;
    [HideInInspector]
    public InputField addSkinID;
    [HideInInspector]
    public Button sureSkinNum;
    #endregion

    /// <summary>
    /// Runs once from Awake. Transform.Find takes slash-separated child paths and also reaches
    /// inactive children, so panels may start hidden. A wrong path returns null and the chained
    /// GetComponent throws, which aborts the method and leaves every later field unassigned; a
    /// missing component only leaves that field null. Lookups that start from a field set earlier
    /// here depend on order: menuView, gameView and overView come first, settingPanel before its
    /// toggles, cardAniSpr2 before cardAniPar, and deadStoreBtn before its red tip.
    /// </summary>
    void GetObj()
    {
        //游戏界面
        {
            //主界面
            {
                //转换
                {
                    // These roots come first because most later paths are relative to them.
                    menuView = transform.Find("Canvas/MenuView");
                    gameView = transform.Find("Canvas/GameView");
                    overView = transform.Find("Canvas/OverView");

                    // The same object that the cheat buttons below are found under.
                    cheatPanel = gameView.Find("Cheat");
                }
                //文本
                {
                    menuBestScore = menuView.Find("BestScoreIMG/BestScore").GetComponent<Text>();
                    // Found under Canvas/GlobleGold, outside menuView.
                    mainGoldCoinTxt = transform.Find("Canvas/GlobleGold/Text").GetComponent<Text>();
                }
                //按键
                {
                    playBtn = menuView.Find("Play").GetComponent<Button>();

                    skinProcessOBJ = menuView.Find("SkinProcess");
                    animaProcessOBJ = menuView.Find("AnimalProcess");
                    // Both bars use identical child paths under their own root, so SkinProcess and
                    // AnimalProcess must share that layout; calling transform on a Transform
                    // returns it unchanged.
                    skinProcess = skinProcessOBJ.transform.Find("ProcessView/Contain/Process").GetComponent<Image>();
                    animalProcess = animaProcessOBJ.transform.Find("ProcessView/Contain/Process").GetComponent<Image>();
                    skinNumTxt = skinProcessOBJ.transform.Find("ProcessView/Num").GetComponent<Text>();
                    animalNumTxt = animaProcessOBJ.transform.Find("ProcessView/Num").GetComponent<Text>();
                    getSkinItemBtn = menuView.Find("SkinBtn").GetComponent<Button>();
                    getAnimalItemBtn = menuView.Find("AnimalBtn").GetComponent<Button>();
                    rankbtn = menuView.Find("Rank").GetComponent<Button>();
                    // GetItem parents both previews: GetItems, with its image and Num text, and
                    // GetSkin, with NewSkin and Btn.
                    getSthItemPanel = transform.Find("Canvas/GetItem");
                    getItemsBG = getSthItemPanel.Find("GetItems");
                    itemTxt = getItemsBG.Find("ItemTxtIMG").GetComponent<Image>();
                    itemIMG = getItemsBG.Find("ItemTxtIMG/IMG").GetComponent<Image>();
                    getItemsNumTxt = getItemsBG.Find("ItemTxtIMG/Num").GetComponent<Text>();
                    cardAniSpr = menuView.Find("CardGiftBG/CardAni").GetComponent<Image>();
                    cardAniSpr2 = menuView.Find("CardGiftBG/CardAni2").GetComponent<Image>();
                    getSkinBG = getSthItemPanel.Find("GetSkin");
                    cardAniPar = cardAniSpr2.transform.parent;
                    getSkinIMG = getSkinBG.Find("NewSkin").GetComponent<Image>();
                    useThisSkinBtn = getSkinBG.Find("Btn").GetComponent<Button>();
                }
            }
            //游戏界面
            {
                gameGoldTran = gameView.Find("Gold");
                gameGoldCoinTxt = gameGoldTran.Find("Text").GetComponent<Text>();
                adPauseBtn = gameView.Find("Pause").GetComponent<Button>();
                // These need pausePanel assigned in the Inspector before Awake.
                pauseToPlay = pausePanel.Find("BackToPlay").GetComponent<Button>();
                pauseToMain = pausePanel.Find("BackToMain").GetComponent<Button>();
                pauseToRestart = pausePanel.Find("Restart").GetComponent<Button>();
                // floorTxt is then found through this Canvas's transform.
                gameCanvas = gamePanel.Find("Canvas").GetComponent<Canvas>();
                floorTxt = gameCanvas.transform.Find("FloorNumTxt").GetComponent<Text>();
                warnning = gameView.Find("Warning").GetComponent<RectTransform>();
                enemyGroup = gamePanel.Find("SceneGroup/EnemyGroup");
            }
            //菜单BUTTON
            {
                settingBtn = menuView.Find("Setting").GetComponent<Button>();

                skinStoreBtn = menuView.Find("Skin").GetComponent<Button>();

                wheelStoreBtn = menuView.Find("Wheel").GetComponent<Button>();
                //7天
                {
                    giftfor7Days = menuView.Find("Gift7Day").GetComponent<Button>();
                }
            }
        }
        #region 状态界面
        {
            //转换
            {
                // Both panels sit under menuView, so MenuPanelChange(false) hides them with it;
                // creditBtn and the toggles need settingPanel set first.
                giftFor7DayPanel = menuView.Find("7DayGiftPanel");
                settingPanel = menuView.Find("SettingPanel");
                creditBtn = settingPanel.Find("CreditBG/IMG").GetComponent<Button>();
                musicTog = settingPanel.Find("IMG/Music").GetComponent<Toggle>();
                effectTog = settingPanel.Find("IMG/Effect").GetComponent<Toggle>();
            }
        }
        #endregion
        #region 结算界面
        {
            //AD界面
            {
                // The ad panel is under overView/BG, not under overPanel.
                deadAdPanel = overView.Find("BG/AdPanel");
                watchRewardAds = deadAdPanel.Find("WatchAds").GetComponent<Button>();
                giveUpGame = deadAdPanel.Find("GiveUp").GetComponent<Button>();
            }
        }
        #endregion

        //皮肤商店
        {
            // Found directly under Canvas, outside menuView.
            skinPanel = transform.Find("Canvas/SkinPanel");
        }

        #region 死亡界面
        {
            backToMainBtn = overPanel.Find("Main").GetComponent<Button>();
            restartBtn = overPanel.Find("Restart").GetComponent<Button>();
            shareBtn = overPanel.Find("Share").GetComponent<Button>();
            deadRankbtn = overPanel.Find("Rank").GetComponent<Button>();
            bestScore = overPanel.Find("BestScoreIMG/BestScore").GetComponent<Text>();
            currentScore = overPanel.Find("CurrentScore").GetComponent<Text>();
            deadGiftBtn = overPanel.Find("IMG/TakeReWard").GetComponent<Button>();
            deadGiftTxt = overPanel.Find("IMG/TakeReWard/DeadGiftTxt").GetComponent<Text>();
            catCanGrid = gameView.Find("ReWard/Contain");
            bestBanner = overPanel.Find("BestScoreIMG").gameObject;
            currentBestBanner = overPanel.Find("CurrentBestScoreIMG").gameObject;
            playerIdle = overPanel.Find("IMG/PlayerAni").gameObject;
        }
        #endregion

        //转换
        {
            downIMG = gameView.Find("DownPos").GetComponent<Image>();
            downHoldIMG = gameView.Find("DownHoldPos").GetComponent<Image>();
            // The score markers live in gamePanel, not in the gameView UI.
            bestScoreMark = gamePanel.Find("ScoreCanvas/BestScore/Text").GetComponent<Text>();
            todayBestMark = gamePanel.Find("ScoreCanvas/TodayBest/Text").GetComponent<Text>();
            lastmark = gamePanel.Find("ScoreCanvas/LastScore/Text").GetComponent<Text>();
            bestMarkAni = gamePanel.Find("ScoreCanvas/BestScore").GetComponent<Animator>();
            todayBestMarkAni = gamePanel.Find("ScoreCanvas/TodayBest").GetComponent<Animator>();
            lastMarkAni = gamePanel.Find("ScoreCanvas/LastScore").GetComponent<Animator>();
            reviveCard = gamePanel.Find("ReviveCard");
            gameReviveIMG = gameView.Find("ReWard/Revive").GetComponent<Image>();
        }

        //3
        {
            deadGoldCoinTxt = overPanel.Find("IMG2/Gold/Text").GetComponent<Text>();
            adsGoldx2Btn = overPanel.Find("IMG2/AdsGoldx2").GetComponent<Button>();
            deadPlayerHaveGoldCoinTxt = overPanel.Find("PlayerHaveGold/Text").GetComponent<Text>();

            deadStoreBtn = overPanel.Find("Store").GetComponent<Button>();
            deadStoreRedtip = deadStoreBtn.transform.Find("RedTip").GetComponent<Image>();
        }
        //作弊界面
        {
            add20Score = gameView.Find("Cheat/AddScore").GetComponent<Button>();
            remove10Score = gameView.Find("Cheat/RemoveScore").GetComponent<Button>();
            addTopKill = gameView.Find("Cheat/TopEnemy").GetComponent<Button>();
            wudi = gameView.Find("Cheat/WuDi").GetComponent<Button>();
            xinpian = gameView.Find("Cheat/ReviveCard").GetComponent<Button>();
            catCan10 = gameView.Find("Cheat/Catcan").GetComponent<Button>();
            deletScore = gameView.Find("Cheat/DeletScore").GetComponent<Button>();
            addSkinItem = gameView.Find("Cheat/AddSkinItem").GetComponent<Button>();
            addAnimalItem = gameView.Find("Cheat/AddAnimalItem").GetComponent<Button>();
            addSkinID = gameView.Find("Cheat/InputSkinNum").GetComponent<InputField>();
            sureSkinNum = gameView.Find("Cheat/SureSkinNum").GetComponent<Button>();
        }
    }

    /// <summary>
    /// Doing the lookups in Awake means the fields are filled by the time Start methods run on
    /// objects active at load.
    /// </summary>
    private void Awake()
    {
        GetObj();
    }
    /// <summary>
    /// menuView is switched as well as menuPanel; turning it off also hides the setting and 7-day
    /// panels under it.
    /// </summary>
    public void MenuPanelChange(bool needOpen)
    {
        menuPanel.gameObject.SetActive(needOpen);
        menuView.gameObject.SetActive(needOpen);
    }
    public void GamePanelChange(bool needOpen)
    {
        gamePanel.gameObject.SetActive(needOpen);
    }
    /// <summary>
    /// Toggles pausePanel, which holds the back-to-play, back-to-main and restart buttons.
    /// </summary>
    public void ADPanelChange(bool needOpen)
    {
        pausePanel.gameObject.SetActive(needOpen);
    }
    public void OverPanelChange(bool needOpen)
    {
        overPanel.gameObject.SetActive(needOpen);
    }
    public void ScreenChange(bool needOpen){
        startLogo.gameObject.SetActive(needOpen);
        startScreen.gameObject.SetActive(needOpen);
    }
    /// <summary>
    /// Serialized lists filled in the Inspector; GetObj does not assign them.
    /// </summary>
    public List<Transform> bgtran = new List<Transform>();
    public List<SpriteRenderer> bgList = new List<SpriteRenderer>();
    public List<EdgeCollider2D> lineList = new List<EdgeCollider2D>();
    public List<EdgeCollider2D> halfLineList = new List<EdgeCollider2D>();
}
