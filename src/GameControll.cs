/*
 * Runs one round of the game and the menus around it from a single scene component, reachable
 * through the static Instance. Awake loads saved progress from PlayerPrefs into the shared data
 * object and resets the daily counters when the calendar day has changed. Start builds the state
 * machine and wires the UI buttons. During play, public methods spawn enemies per line, move the
 * camera, place record markers, arm the top enemy and run the cat-can rush. Ending a run saves
 * scores and gold, counts the coins up and may show ads. Restarting reloads scene 0, and a static
 * flag carries the request to auto-start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameControll : MonoBehaviour
{
	/// <summary>
	/// World distance between consecutive lines. CheckNewScoreMark multiplies a line-count gap by
	/// it to place record markers.
	/// </summary>
	public int lineGridDelta;

	public GameStateEnum gameState;

	[HideInInspector]
	public List<FuncControl> funcControlList = new List<FuncControl>();

	private FSMSystem mFsm;

	public List<EnemyCtr> enemyList = new List<EnemyCtr>();

	private StartScreen screenState;

	/// <summary>
	/// Prefabs indexed by spawnAIIndex. BuildEnemy instantiates a fresh copy from this list, so it
	/// needs at least seven entries for the indices the spawn logic can pick.
	/// </summary>
	public List<EnemyCtr> enemyPools = new List<EnemyCtr>();

	[HideInInspector]
	public FuncControl skinFunc;

	[HideInInspector]
	public FuncControl wheelStore;

	private FuncControl deadGiftFunc;

	public PlayerCtr player;

	public GameView view;

	public GameDataBase data;

	[HideInInspector]
	public Camera gameCamear;

	public EnemyBottomKill bottomKill;

	public LineGroup lineGroupCtr;

	/// <summary>
	/// Side walls. WhenToLiveTopEnemy halves the chosen wall's x to get the top enemy's column.
	/// </summary>
	public float wallLeftX;

	public float wallRightX;

	/// <summary>
	/// World y of the viewport's top and bottom edges. Both are refreshed only by
	/// GetScreenHeightAndWeight, just before the top enemy appears.
	/// </summary>
	public float screenTopY;

	public float screenBtmY;

	public float cameraPosModfy;

	public Bloom globleBloom;

	public Volume vol;

	public bool isHero;

	/// <summary>
	/// Floors picked in Start. Random.Range with int bounds excludes the max, so these land on
	/// 50–60 and 100–110.
	/// </summary>
	public int reviveCard1Floor;

	public int reviveCard2Floor;

	[HideInInspector]
	public List<GameObject> catCanList = new List<GameObject>();

	public GameObject catCan;

	public GameObject goldCoin;

	public int dateNowInt;

	[HideInInspector]
	public TimeSpan st;

	public GameObject particle;

	public Text adsTxt;

	public GameObject adsWrongPanel;

	private static GameControll s_Instance;

	public List<RectTransform> canMoveObj = new List<RectTransform>();

	[HideInInspector]
	public bool bannerPause;

	/// <summary>
	/// Static, so it survives SceneManager.LoadScene. ResetGame sets it before reloading, and the
	/// next scene's InitFunc reads and clears it to start a run straight away.
	/// </summary>
	public static bool needRestartStatic;

	public static bool already1stLoad;

	public bool backToBG;

	/// <summary>
	/// Prefab index chosen by CauculateAiSpawn or CheckAiIndex and consumed by BuildEnemy, possibly
	/// twice for paired spawns.
	/// </summary>
	private int spawnAIIndex;

	private bool needSpwan2StandAi;

	private bool needSpawn2FlyAI;

	public bool hasNewEnemy;

	/// <summary>
	/// These WaitForSeconds instances are created once and reused by the coroutines below.
	/// </summary>
	private int tempFrameCount;

	private float tempFrameDelta;

	public int playerhavecoinTemp;

	private bool checkOutDone;

	private int tempCoin;

	private Vector3 todayPos;

	private Vector3 todayLast;

	private Vector3 topBest;

	private double startTime;

	private WaitForSeconds bannerPauseWait = new WaitForSeconds(1f);

	private WaitForSeconds wait = new WaitForSeconds(1.5f);

	private Color tempColor = Color.white;

	public bool needChangeVol;

	[HideInInspector]
	public int colorIndex;

	/// <summary>
	/// Top-enemy countdown state. WhenToLiveTopEnemy arms it, TopEnemyLive advances it, and Over
	/// resets it.
	/// </summary>
	private bool topEnemyIsRdy;

	public EnemyCtr topEnemy;

	private float topEnemyDelta;

	private float topEnemyX;

	private int dateHaveInt;

	private float closeTime;

	/// <summary>
	/// Rush target set by AddCatCan and approached by PlayerRush.
	/// </summary>
	private Vector3 newRushPos;

	/// <summary>
	/// Counts taps on the credit button. Nothing resets it except reaching one of the two
	/// thresholds in OnClickCredit.
	/// </summary>
	private int clickCreditCount;

	private WaitForSeconds timer = new WaitForSeconds(0.1f);

	private int indexCardAni;

	private WaitForSeconds timer2 = new WaitForSeconds(1f);

	private bool needCreatCatCanmove;

	public static GameControll Instance => s_Instance;

	/// <summary>
	/// Registers every FSMState found among this object's children and starts in the StartScreen
	/// state. Every PerformTransition call in this class depends on it, so it must run before any
	/// button can fire. Start calls it before InitFunc for that reason.
	/// </summary>
	private void MakeFSM()
	{
		mFsm = new FSMSystem();
		FSMState[] componentsInChildren = GetComponentsInChildren<FSMState>();
		foreach (FSMState state in componentsInChildren)
		{
			mFsm.AddState(state, this);
		}
		screenState = GetComponentInChildren<StartScreen>();
		mFsm.SetCurrentState(screenState);
	}

	/// <summary>
	/// The static Instance is set first so that objects created afterwards can reach it.
	/// CheckSaveData runs here, before any Start, so the player sprite and the saved values are
	/// ready when other components begin.
	/// </summary>
	private void Awake()
	{
		s_Instance = this;
		CheckSaveData();
		// Reading each singleton's Instance makes it exist at startup.
		_ = SingletonBaseMono<AdsControl>.Instance;
		_ = SingletonBaseMono<LoginManager>.Instance;
		_ = SingletonBaseMono<Updater>.Instance;
	}

	private void Start()
	{
		// Each scene load re-rolls these, so they are chosen once per run.
		reviveCard1Floor = UnityEngine.Random.Range(50, 61);
		reviveCard2Floor = UnityEngine.Random.Range(100, 111);
		MakeFSM();
		InitFunc();
	}

	/// <summary>
	/// Fits the orthographic camera to the screen's height-to-width ratio against a 16:9 design
	/// ratio (about 1.7778). For example, a 2.166 ratio gives size 9.6 × 2.166 / 1.777775 ≈ 11.70.
	/// The vertical offset is picked by matching the ratio rounded to three decimals. Ratios that
	/// match none of the listed values keep cameraPosModfy's current value. InitFunc calls this
	/// only after it has assigned gameCamear.
	/// </summary>
	private void CheckResolutions()
	{
		float designAspect = 1.777775f;
		float screenWidth = Screen.width;
		float aspect = Screen.height / screenWidth;
		if (aspect.ToString("F3") == "1.778" || aspect.ToString("F3") == "1.783")
		{
			cameraPosModfy = -1.6f;
		}
		else if (aspect.ToString("F3") == "2.166" || aspect.ToString("F3") == "2.112")
		{
			cameraPosModfy = 0f;
		}
		else if (aspect.ToString("F3") == "2.815")
		{
			cameraPosModfy = 3f;
		}
		gameCamear.orthographicSize = 9.6f * (aspect / designAspect);
		gameCamear.transform.position = new Vector3(0f, gameCamear.transform.position.y + cameraPosModfy, -10f);
	}

	/// <summary>
	/// Fills the data object from PlayerPrefs and writes defaults for any missing keys. When
	/// CheckIsNewDate reports a new day, the per-day keys are zeroed first. The double-reward count
	/// is the exception: it is set to 10. The reads that follow therefore pick up the reset values.
	/// </summary>
	private void CheckSaveData()
	{
		st = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0);
		if (PlayerPrefs.HasKey("CyberCatBestScore"))
		{
			data.bestScore = PlayerPrefs.GetInt("CyberCatBestScore");
		}
		// Adds seven zero counters, one per enemy prefab index used by the spawn logic.
		for (int i = 0; i < 7; i++)
		{
			data.enemyLiveCountPerLv.Add(0);
		}
		// Maps index 0–8 to a number of seconds, rising from 0 to 10800. Dictionary.Add throws on
		// a duplicate key, so this block must run only once per data instance.
		data.todayDeadGiftTimeFreezed.Add(0, 0);
		data.todayDeadGiftTimeFreezed.Add(1, 30);
		data.todayDeadGiftTimeFreezed.Add(2, 60);
		data.todayDeadGiftTimeFreezed.Add(3, 300);
		data.todayDeadGiftTimeFreezed.Add(4, 900);
		data.todayDeadGiftTimeFreezed.Add(5, 1800);
		data.todayDeadGiftTimeFreezed.Add(6, 3600);
		data.todayDeadGiftTimeFreezed.Add(7, 7200);
		data.todayDeadGiftTimeFreezed.Add(8, 10800);
		if (PlayerPrefs.HasKey("CyberCatMusic"))
		{
			data.musicOnID = PlayerPrefs.GetInt("CyberCatMusic");
		}
		else
		{
			data.musicOnID = 1;
			PlayerPrefs.SetInt("CyberCatMusic", 1);
		}
		if (PlayerPrefs.HasKey("CyberCatEffect"))
		{
			data.effectOnID = PlayerPrefs.GetInt("CyberCatEffect");
		}
		else
		{
			data.effectOnID = 1;
			PlayerPrefs.SetInt("CyberCatEffect", 1);
		}
		if (CheckIsNewDate())
		{
			PlayerPrefs.SetInt("CyberCatTodayBestScore", 0);
			PlayerPrefs.SetInt("CyberCatTodayLastScore", 0);
			PlayerPrefs.SetInt("CyberCatTodayDeadGift", 0);
			PlayerPrefs.SetString("CyberCatSecond", st.TotalSeconds.ToString("F0"));
			PlayerPrefs.SetInt("CyberCatTodayWheel", 0);
			PlayerPrefs.SetInt("CyberCatTodayFreeWheel", 0);
			data.isTakeGift = 0;
			PlayerPrefs.SetInt("CyberCat7DayGift", 0);
			PlayerPrefs.SetInt("CyberCatTodayx2Gift", 10);
			PlayerPrefs.SetInt("CyberCatAddGoldADs", 0);
		}
		else if (PlayerPrefs.HasKey("CyberCat7DayGift"))
		{
			data.isTakeGift = PlayerPrefs.GetInt("CyberCat7DayGift");
		}
		// The stored day start is saved as a whole-second string. When the key is missing, it is
		// seeded with the current epoch seconds.
		if (PlayerPrefs.HasKey("CyberCatSecond"))
		{
			data.todayDeadGiftDate = double.Parse(PlayerPrefs.GetString("CyberCatSecond"));
		}
		else
		{
			data.todayDeadGiftDate = st.TotalSeconds;
			PlayerPrefs.SetString("CyberCatSecond", data.todayDeadGiftDate.ToString("F0"));
		}
		CheckHaveKey("CyberCatAddGoldADs", ref data.adxAddgoldCount);
		if (PlayerPrefs.HasKey("CyberCatTodayx2Gift"))
		{
			data.todayx2Gift = PlayerPrefs.GetInt("CyberCatTodayx2Gift");
		}
		else
		{
			data.todayx2Gift = 10;
		}
		CheckHaveKey("CyberCatFirst", ref data.isFirstIn);
		CheckHaveKey("CyberCatGoldCoin", ref data.playerHaveGoldCoin);
		CheckHaveKey("CyberCatTodayWheel", ref data.todayWheelBetInt);
		CheckHaveKey("CyberCatTodayFreeWheel", ref data.todayFreeWheelInt);
		CheckHaveKey("CyberCatTodayLastScore", ref data.todayLastScore);
		CheckHaveKey("CyberCatTodayBestScore", ref data.todayBestScore);
		CheckHaveKey("CyberCatTodayDeadGift", ref data.todayDeadGiftIndex);
		CheckHaveKey("CyberCatSkinNum", ref data.skinItemNum);
		CheckHaveKey("CyberCatAnimalNum", ref data.animalItemNum);
		CheckHaveKey("CyberCatSkinIDOnUSe", ref data.currentSkinIDOnUse);
		CheckHaveKey("CyberCatOnWheel", ref data.wheeling);
		player.InitPlayerAni();
		player.GetPlayerSprite();
	}

	/// <summary>
	/// Loads an int key into the referenced field. A missing key yields 0 and is written back so it
	/// exists afterwards.
	/// </summary>
	public void CheckHaveKey(string keyName, ref int dataNum)
	{
		if (PlayerPrefs.HasKey(keyName))
		{
			dataNum = PlayerPrefs.GetInt(keyName);
			return;
		}
		dataNum = 0;
		PlayerPrefs.SetInt(keyName, 0);
	}

	public void SetPlayerPref(string key, int val)
	{
		PlayerPrefs.SetInt(key, val);
	}

	/// <summary>
	/// The camera, LineGroup and Bloom references are fetched first because CheckResolutions and
	/// the color methods use them. The bloom comes from the volume profile's first component, cast
	/// with as, so it is null if that component is not a Bloom. The store and gift handlers are
	/// kept both in funcControlList and in typed fields used elsewhere.
	/// </summary>
	public void InitFunc()
	{
		gameCamear = Camera.main;
		lineGroupCtr = GetComponent<LineGroup>();
		globleBloom = vol.profile.components[0] as Bloom;
		funcControlList.Add(new SettingFunc(this));
		SkinStore skinStore = new SkinStore(this);
		skinFunc = skinStore;
		funcControlList.Add(skinStore);
		WheelStore wheelStore = new WheelStore(this);
		this.wheelStore = wheelStore;
		funcControlList.Add(wheelStore);
		funcControlList.Add(new GiftFor7Day(this));
		DeadGift deadGift = new DeadGift(this);
		deadGiftFunc = deadGift;
		funcControlList.Add(deadGift);
		view.playBtn.onClick.AddListener(delegate
		{
			OnClickPlayBtn(needCount: true);
		});
		view.adPauseBtn.onClick.AddListener(delegate
		{
			mFsm.PerformTransition(Transition.ClickAdButton);
		});
		view.pauseToPlay.onClick.AddListener(PauseToPlay);
		view.creditBtn.onClick.AddListener(OnClickCredit);
		view.watchRewardAds.onClick.AddListener(WatchRevive);
		view.rankbtn.onClick.AddListener(SingletonBaseMono<LoginManager>.Instance.ShowGameRank);
		view.deadRankbtn.onClick.AddListener(SingletonBaseMono<LoginManager>.Instance.ShowGameRank);
		view.getAnimalItemBtn.onClick.AddListener(ClickGetAnimalGift);
		view.getSkinItemBtn.onClick.AddListener(OnClickGetSkinGift);
		view.giveUpGame.onClick.AddListener(OnClickGiveUp);
		view.pauseToMain.onClick.AddListener(delegate
		{
			ResetGame(needRestart: false);
			SingletonBaseMono<AdsControl>.Instance.DisposeBannersAD();
		});
		view.pauseToRestart.onClick.AddListener(OnClickPauseToRestart);
		view.backToMainBtn.onClick.AddListener(delegate
		{
			OverGameClick(isRestart: false);
		});
		view.restartBtn.onClick.AddListener(delegate
		{
			OverGameClick(isRestart: true);
		});
		view.shareBtn.onClick.AddListener(ShareApp);
		view.adsGoldx2Btn.onClick.AddListener(WatchGoldx2);
		// The listeners from here down belong to the cheat panel. Its visibility depends on the
		// cheat key checked at the end of this method.
		view.add20Score.onClick.AddListener(delegate
		{
			data.currentScore += 20;
		});
		view.remove10Score.onClick.AddListener(delegate
		{
			data.currentScore -= 10;
		});
		view.addTopKill.onClick.AddListener(WhenToLiveTopEnemy);
		view.wudi.onClick.AddListener(BeHero);
		view.xinpian.onClick.AddListener(NewReviveCard);
		// Setting the count to 9 makes this AddCatCan the tenth can, which triggers the rush at
		// once.
		view.catCan10.onClick.AddListener(delegate
		{
			data.catCanNum = 9;
			AddCatCan();
		});
		view.deletScore.onClick.AddListener(DeletGameSave);
		view.addAnimalItem.onClick.AddListener(delegate
		{
			CheatSkinAndAnimal(10, 0);
		});
		view.addSkinItem.onClick.AddListener(delegate
		{
			CheatSkinAndAnimal(0, 10);
		});
		view.sureSkinNum.onClick.AddListener(delegate
		{
			PlayerPrefs.SetInt("CyberCatHasSkin_" + view.addSkinID.text, 0);
		});
		view.musicTog.isOn = data.musicOnID == 1;
		view.effectTog.isOn = data.effectOnID == 1;
		AudioManager.Instance.mainAudio.enabled = data.musicOnID == 1;
		AudioManager.Instance.musicOn = data.musicOnID == 1;
		AudioManager.Instance.effectOn = data.effectOnID == 1;
		view.musicTog.onValueChanged.AddListener(delegate (bool ison)
		{
			if (ison)
			{
				data.musicOnID = 1;
			}
			else
			{
				data.musicOnID = 0;
			}
			AudioManager.Instance.mainAudio.enabled = data.musicOnID == 1;
			AudioManager.Instance.musicOn = data.musicOnID == 1;
			PlayerPrefs.SetInt("CyberCatMusic", data.musicOnID);
		});
		view.effectTog.onValueChanged.AddListener(delegate (bool ison)
		{
			if (ison)
			{
				data.effectOnID = 1;
			}
			else
			{
				data.effectOnID = 0;
			}
			AudioManager.Instance.effectOn = data.effectOnID == 1;
			PlayerPrefs.SetInt("CyberCatEffect", data.effectOnID);
		});
		CheckResolutions();
		// A restart requested before the reload auto-starts a run. needCount is false, so no
		// tracking event is sent.
		if (needRestartStatic)
		{
			OnClickPlayBtn(needCount: false);
			needRestartStatic = false;
		}
		lineGroupCtr.InitStart();
		view.cheatPanel.gameObject.SetActive(PlayerPrefs.HasKey("CyberCatCheat"));
	}

	/// <summary>
	/// LoadScene does not unload this scene until the end of the frame, so the lines after it still
	/// run on this instance. Only a restart marks the banner as paused and lets PauseOffbanner
	/// dispose it.
	/// </summary>
	private void ResetGame(bool needRestart)
	{
		data.currentScore = 0;
		needRestartStatic = needRestart;
		SceneManager.LoadScene(0);
		if (needRestartStatic)
		{
			bannerPause = true;
			PauseOffbanner();
		}
	}

	private void ShareApp()
	{
		StartCoroutine(ShareGame());
	}

	/// <summary>
	/// The share overlay is shown, given a frame-scale delay before sharing, and hidden again after
	/// half a second. shareBG stays active; closeShareBG is handed to the plugin.
	/// </summary>
	private IEnumerator ShareGame()
	{
		view.erweima.gameObject.SetActive(value: true);
		view.shareBG.gameObject.SetActive(value: true);
		view.shareScore.text = data.currentScore.ToString();
		yield return new WaitForSeconds(0.1f);
		SingletonBaseMono<SharePlugin>.Instance.ShareBtnPress(view.closeShareBG.gameObject);
		yield return new WaitForSeconds(0.5f);
		view.erweima.gameObject.SetActive(value: false);
	}

	private void PauseToPlay()
	{
		PauseOffbanner();
		mFsm.PerformTransition(Transition.ClickContinueButton);
	}

	/// <summary>
	/// The banner is disposed only when it is paused and the app did not come back from the
	/// background. Otherwise the background flag is simply cleared. In both cases bannerPause drops
	/// one second later through BannerPauseOff.
	/// </summary>
	private void PauseOffbanner()
	{
		if (!backToBG && bannerPause)
		{
			SingletonBaseMono<AdsControl>.Instance.DisposeBannersAD();
		}
		else
		{
			backToBG = false;
		}
		StartCoroutine(BannerPauseOff());
	}

	private IEnumerator BannerPauseOff()
	{
		yield return bannerPauseWait;
		bannerPause = false;
	}

	private void ContinueGame()
	{
		PlayGame();
	}

	/// <summary>
	/// Launches the player upward along this object's up axis and records the start time used for
	/// the rank upload. It then moves the FSM into play, zeroes this run's gold and counts the
	/// game. OnClickGiveUp uses that count to show a full-screen ad once five games have been
	/// played.
	/// </summary>
	private void OnClickPlayBtn(bool needCount)
	{
		player.rig.AddForce(base.transform.up * player.maxNormalPower);
		player.isJumping = true;
		player.state = PlayerState.jump;
		if (needCount)
		{
			SingletonBase<TrackEventPlugin>.Instance.TrackEvent("button_click_gamestart", "", "");
		}
		GetStartGameTime();
		PlayGame();
		data.GoldCoin = 0;
		GameDataBase.gameCount++;
	}

	private void PlayGame()
	{
		mFsm.PerformTransition(Transition.ClickStartGameButton);
	}

	/// <summary>
	/// Chooses which enemy prefab to place on line l, using score tiers: under 16, 16–50, 51–100,
	/// and above 100. Random.Range(0,100) excludes 100, so "&gt; 60" succeeds 39 times in 100,
	/// "&gt; 80" 19 times and "&gt; 90" 9 times. Counters in enemyLiveCountPerLv limit the special
	/// picks. Branches that hit their limit return without spawning anything. Otherwise the result
	/// is one enemy at newPos, or a mirrored pair.
	/// </summary>
	public void CauculateAiSpawn(Line l, Vector3 newPos)
	{
		needSpwan2StandAi = false;
		needSpawn2FlyAI = false;
		if (data.currentScore < 16)
		{
			if (UnityEngine.Random.Range(0, 100) > 60)
			{
				if (data.enemyLiveCountPerLv[3] < 1)
				{
					data.enemyLiveCountPerLv[3]++;
					spawnAIIndex = 3;
				}
				else if (data.enemyLiveCountPerLv[4] < 1)
				{
					data.enemyLiveCountPerLv[4]++;
					spawnAIIndex = 4;
				}
				else
				{
					if (data.enemyLiveCountPerLv[6] >= 1)
					{
						return;
					}
					data.enemyLiveCountPerLv[6]++;
					spawnAIIndex = 6;
				}
			}
			else if (data.currentScore > 12)
			{
				CheckAiIndex(3, data.enemyLiveCountPerLv);
			}
			else
			{
				spawnAIIndex = UnityEngine.Random.Range(0, 3);
			}
		}
		else if (data.currentScore < 51)
		{
			if (UnityEngine.Random.Range(0, 100) > 80)
			{
				if (data.enemyLiveCountPerLv[4] < 2)
				{
					needSpawn2FlyAI = true;
					data.enemyLiveCountPerLv[4] += 2;
					spawnAIIndex = 4;
				}
				else if (data.enemyLiveCountPerLv[6] < 2)
				{
					data.enemyLiveCountPerLv[0] += 2;
					spawnAIIndex = 0;
					needSpwan2StandAi = true;
				}
				else
				{
					if (data.enemyLiveCountPerLv[0] >= 3)
					{
						return;
					}
					data.enemyLiveCountPerLv[0] += 2;
					spawnAIIndex = 2;
				}
			}
			else
			{
				spawnAIIndex = UnityEngine.Random.Range(0, 5);
			}
		}
		else if (data.currentScore < 101)
		{
			if (UnityEngine.Random.Range(0, 100) > 90)
			{
				if (data.enemyLiveCountPerLv[0] < 7)
				{
					data.enemyLiveCountPerLv[0] += 2;
					needSpwan2StandAi = true;
					spawnAIIndex = 0;
				}
				else if (data.enemyLiveCountPerLv[4] < 7)
				{
					if (UnityEngine.Random.Range(0, 3) == 0)
					{
						data.enemyLiveCountPerLv[4] += 2;
						needSpawn2FlyAI = true;
						spawnAIIndex = 4;
					}
					else
					{
						data.enemyLiveCountPerLv[4]++;
						spawnAIIndex = 4;
					}
				}
				else if (data.enemyLiveCountPerLv[3] < 7)
				{
					data.enemyLiveCountPerLv[3]++;
					spawnAIIndex = 3;
				}
				else if (data.enemyLiveCountPerLv[5] < 2)
				{
					data.enemyLiveCountPerLv[5]++;
					spawnAIIndex = 5;
				}
				else
				{
					if (data.enemyLiveCountPerLv[6] >= 4)
					{
						return;
					}
					data.enemyLiveCountPerLv[6]++;
					spawnAIIndex = 6;
				}
			}
			else
			{
				spawnAIIndex = UnityEngine.Random.Range(0, 6);
			}
		}
		else if (data.currentScore < 151)
		{
			spawnAIIndex = UnityEngine.Random.Range(0, 7);
		}
		else
		{
			spawnAIIndex = UnityEngine.Random.Range(0, 7);
		}
		// Picking prefab 5 also arms the top-enemy warning through WhenToLiveTopEnemy.
		if (spawnAIIndex == 5)
		{
			WhenToLiveTopEnemy();
		}
		// Paired spawns mirror around x = 0. Standing pairs go at ±3.5 and flying pairs at ±4, and
		// both use the same line.
		if (needSpwan2StandAi)
		{
			newPos.x = 3.5f;
			BuildEnemy(newPos, l);
			newPos.x = -3.5f;
			BuildEnemy(newPos, l);
		}
		else if (needSpawn2FlyAI)
		{
			newPos.x = 4f;
			BuildEnemy(newPos, l);
			newPos.x = -4f;
			BuildEnemy(newPos, l);
		}
		else
		{
			BuildEnemy(newPos, l);
		}
	}

	/// <summary>
	/// Instantiates the chosen prefab and sets its speed from its type. It stores the enemy in the
	/// line's ground or flying slot, with RushOut placed 1 unit lower and FlyPartrol 2.5 units
	/// higher. Types without a case keep their prefab speed and are not stored on the line. Zeroing
	/// the rigidbody velocity stops a clone from keeping any velocity stored on the prefab.
	/// </summary>
	private void BuildEnemy(Vector3 newPos, Line l)
	{
		EnemyCtr enemyCtr = UnityEngine.Object.Instantiate(enemyPools[spawnAIIndex]);
		switch (enemyCtr.enemyType)
		{
		case EnemyType.Standup:
			enemyCtr.moveSpd = 0f;
			l.enemy = enemyCtr;
			break;
		case EnemyType.Partrol:
			enemyCtr.moveSpd = 1f;
			l.enemy = enemyCtr;
			break;
		case EnemyType.BigStandUp:
			enemyCtr.moveSpd = 0f;
			l.enemy = enemyCtr;
			break;
		case EnemyType.RushOut:
			enemyCtr.moveSpd = 9f;
			newPos.y -= 1f;
			l.enemy = enemyCtr;
			break;
		case EnemyType.FlyPartrol:
			enemyCtr.moveSpd = 3.5f;
			newPos.y += 2.5f;
			l.flyEnemy = enemyCtr;
			break;
		case EnemyType.Follow:
			enemyCtr.moveSpd = 1.5f;
			l.enemy = enemyCtr;
			break;
		}
		enemyCtr.currentLine = l;
		enemyCtr.transform.position = newPos;
		enemyCtr.transform.up = Vector3.up;
		if (!enemyCtr.gameObject.activeInHierarchy)
		{
			enemyCtr.gameObject.SetActive(value: true);
		}
		if (enemyCtr.rig)
		{
			enemyCtr.rig.velocity = Vector2.zero;
		}
		hasNewEnemy = true;
		enemyList.Add(enemyCtr);
	}

	/// <summary>
	/// Treats entries 0–5 of enemyIndex as indices into enemyLiveCountPerLv. It takes the first one
	/// whose count is below 1 and increments enemyIndex at that chosen index. When none qualify, it
	/// picks uniformly from 0 up to limitIndex − 1.
	/// </summary>
	private void CheckAiIndex(int limitIndex, List<int> enemyIndex)
	{
		if (data.enemyLiveCountPerLv[enemyIndex[0]] < 1)
		{
			spawnAIIndex = enemyIndex[0];
			enemyIndex[spawnAIIndex]++;
			return;
		}
		if (data.enemyLiveCountPerLv[enemyIndex[1]] < 1)
		{
			spawnAIIndex = enemyIndex[1];
			enemyIndex[spawnAIIndex]++;
			return;
		}
		if (data.enemyLiveCountPerLv[enemyIndex[2]] < 1)
		{
			spawnAIIndex = enemyIndex[2];
			enemyIndex[spawnAIIndex]++;
			return;
		}
		if (data.enemyLiveCountPerLv[enemyIndex[3]] < 1)
		{
			spawnAIIndex = enemyIndex[3];
			enemyIndex[spawnAIIndex]++;
			return;
		}
		if (data.enemyLiveCountPerLv[enemyIndex[4]] < 1)
		{
			spawnAIIndex = enemyIndex[4];
			enemyIndex[spawnAIIndex]++;
			return;
		}
		if (data.enemyLiveCountPerLv[enemyIndex[5]] < 1)
		{
			spawnAIIndex = enemyIndex[5];
			enemyIndex[spawnAIIndex]++;
			return;
		}
		spawnAIIndex = UnityEngine.Random.Range(0, limitIndex);
	}

	public void OverGame()
	{
		view.fireWork.Stop();
		view.fireWork.gameObject.SetActive(value: false);
		StartCoroutine("Over");
	}

	/// <summary>
	/// Death sequence: the player becomes a trigger with lighter gravity so it falls through
	/// everything, and the bottom killer stops rising. After the cached 1.5-second wait, it hides
	/// the top enemy, cancels any pending countdown, restores gravity 5 and only then enters the
	/// GameOver state.
	/// </summary>
	private IEnumerator Over()
	{
		player.rig.gravityScale = 2f;
		player.playerCol.isTrigger = true;
		player.rig.velocity = Vector2.zero;
		player.state = PlayerState.dead;
		player.arrowSprite.gameObject.SetActive(value: false);
		bottomKill.needMoveUp = false;
		view.warnning.gameObject.SetActive(value: false);
		AudioManager.Instance.OneShot2Sound(AudioManager.Instance.beHit);
		yield return wait;
		topEnemy.gameObject.SetActive(value: false);
		topEnemyIsRdy = false;
		topEnemyDelta = 0f;
		player.rig.gravityScale = 5f;
		mFsm.PerformTransition(Transition.GameOver);
	}

	public void CameraMove(Vector3 newPos)
	{
		if (player.currentLineID != 0 || player.isRush)
		{
			if (player.state != PlayerState.dead)
			{
				newPos = player.transform.position;
				newPos.z = -10f;
				newPos.y += 4f;
				newPos.x = 0f;
				gameCamear.transform.position = Vector3.Lerp(gameCamear.transform.position, newPos, Time.deltaTime * 2f);
			}
		}
	}

	public void OnClickWatchRewardForLive()
	{
		player.Revive();
		ContinueGame();
		// This counter is what GetAds caps at three ad revives per session of the data object.
		data.canUseAdsCount++;
	}

	public void PlayerHaveReviveCard()
	{
		player.Revive();
		ContinueGame();
	}

	private void OverGameClick(bool isRestart)
	{
		ResetGame(isRestart);
	}

	/// <summary>
	/// Settles a finished run. It records today's and the last score, counts consecutive runs above
	/// 5, may show a full-screen ad, and updates the best-score banner. It then converts the score
	/// to gold at one coin per 5 points (score 23 gives 4 coins), saves the new total and starts
	/// the coin count-up. playerhavecoinTemp is captured before the gold is added so the display
	/// can count up from the old total.
	/// </summary>
	public void OnClickGiveUp()
	{
		view.gameGoldCoinTxt.gameObject.SetActive(value: false);
		view.mainGoldCoinTxt.gameObject.SetActive(value: true);
		playerhavecoinTemp = 0;
		view.OverPanelChange(needOpen: true);
		CheckBestToday();
		AudioManager.Instance.short2Audio.Stop();
		view.deadAdPanel.gameObject.SetActive(value: false);
		if (data.currentScore > 5)
		{
			GameDataBase.gameScore5Count++;
		}
		else
		{
			GameDataBase.gameScore5Count = 0;
		}
		// An ad shows when the run ended one point short of the best score, or once five games
		// have been counted. Reaching five also restarts the game counter.
		if (data.currentScore == data.bestScore - 1 || GameDataBase.gameCount >= 5)
		{
			if (GameDataBase.gameCount >= 5)
			{
				GameDataBase.gameCount = 0;
				if (GameDataBase.gameScore5Count >= 2)
				{
					GameDataBase.gameScore5Count = 0;
				}
			}
			ShowFullScreen();
		}
		if (CheckBestScore())
		{
			view.currentBestBanner.SetActive(value: true);
			view.bestBanner.SetActive(value: false);
			view.fireWork.gameObject.SetActive(value: true);
			view.fireWork.Play();
			AudioManager.Instance.OneShot2Sound(AudioManager.Instance.fireWork);
		}
		else
		{
			view.currentBestBanner.SetActive(value: false);
			view.bestBanner.SetActive(value: true);
			view.bestScore.text = data.bestScore.ToString();
		}
		view.playerIdle.SetActive(value: true);
		view.playerIdle.GetComponent<IdlePlayer>();
		view.floorTxt.enabled = false;
		view.currentScore.text = data.currentScore.ToString();
		deadGiftFunc.OnEnterFunc();
		data.GoldCoin += data.currentScore / 5;
		view.adsGoldx2Btn.gameObject.SetActive(data.GoldCoin > 0);
		playerhavecoinTemp = data.playerHaveGoldCoin;
		view.mainGoldCoinTxt.text = playerhavecoinTemp.ToString();
		data.playerHaveGoldCoin += data.GoldCoin;
		PlayerPrefs.SetInt("CyberCatGoldCoin", data.PlayerHaveGoldCoin);
		tempCoin = 0;
		view.deadStoreRedtip.enabled = (skinFunc as SkinStore).CheckEnoughtMoney();
		checkOutDone = false;
		if (data.GoldCoin > 0)
		{
			StartCoroutine(DisplayCoin());
		}
	}

	public void AddPlayerGold(int num)
	{
		data.playerHaveGoldCoin += num;
		PlayerPrefs.SetInt("CyberCatGoldCoin", data.PlayerHaveGoldCoin);
	}

	/// <summary>
	/// Counts the run's coins into the displayed total. Runs of up to 20 coins take about 1 second
	/// and larger ones about 2; for example, 10 coins tick every 0.1 s and 40 every 0.05 s. The
	/// loop reads data.GoldCoin on each pass, so doubling it mid-count extends the loop. Afterwards
	/// it shows one gold pile per 5 coins (12 coins light 2 children), plays a clip named "1" to
	/// "3", and marks checkout as done.
	/// </summary>
	private IEnumerator DisplayCoin()
	{
		WaitForSeconds coinTick = ((data.GoldCoin <= 20) ? new WaitForSeconds(1f / data.GoldCoin) : new WaitForSeconds(2f / data.GoldCoin));
		while (tempCoin < data.GoldCoin)
		{
			yield return coinTick;
			AudioManager.Instance.OneShotSound(AudioManager.Instance.getItem);
			playerhavecoinTemp++;
			view.mainGoldCoinTxt.text = playerhavecoinTemp.ToString();
			tempCoin++;
			view.deadGoldCoinTxt.text = tempCoin.ToString();
		}
		view.deadGold.gameObject.SetActive(value: true);
		int goldPileCount = data.GoldCoin / 5;
		for (int i = 0; i < view.deadGold.childCount; i++)
		{
			view.deadGold.GetChild(i).gameObject.SetActive(i < goldPileCount);
		}
		Animator animator = view.deadGold.GetComponent<Animator>();
		int clipIndex = UnityEngine.Random.Range(1, 4);
		animator.Play(clipIndex.ToString(), 0, 0f);
		yield return new WaitForSeconds(1.3f);
		checkOutDone = true;
		view.deadGold.gameObject.SetActive(value: false);
	}

	public void CheckNewScoreMark()
	{
		if (data.todayBestScore > 5 && data.todayBestScore - data.currentScore < 10 && !view.todayBestMark.gameObject.activeInHierarchy && !view.todayBestMarkAni.enabled)
		{
			int todayBestOffset = data.todayBestScore - player.currentLineID;
			view.todayBestMark.text = $"今日最高\n{data.todayBestScore}";
			todayPos = new Vector3(0f, player.currentLine.transform.position.y + todayBestOffset * lineGridDelta + 2f, 0f);
			view.todayBestMark.transform.parent.position = todayPos;
			view.todayBestMark.transform.parent.gameObject.SetActive(value: true);
		}
		if (data.todayLastScore > 5 && data.todayLastScore - data.currentScore < 10 && !view.lastmark.gameObject.activeInHierarchy && !view.lastMarkAni.enabled)
		{
			int lastOffset = data.todayLastScore - player.currentLineID;
			view.lastmark.text = $"上局最高\n{data.todayLastScore}";
			todayLast = new Vector3(0f, player.currentLine.transform.position.y + lastOffset * lineGridDelta + 2f, 0f);
			view.lastmark.transform.parent.position = todayLast;
			view.lastmark.transform.parent.gameObject.SetActive(value: true);
		}
		if (data.bestScore > 5 && data.bestScore - data.currentScore < 10 && !view.bestScoreMark.gameObject.activeInHierarchy && !view.bestMarkAni.enabled)
		{
			int bestOffset = data.bestScore - player.currentLineID;
			view.bestScoreMark.text = $"历史最高\n{data.bestScore}";
			topBest = new Vector3(0f, player.currentLine.transform.position.y + bestOffset * lineGridDelta + 2f, 0f);
			view.bestScoreMark.transform.parent.position = topBest;
			view.bestScoreMark.transform.parent.gameObject.SetActive(value: true);
		}
	}

	private void GetStartGameTime()
	{
		st = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0);
		startTime = st.TotalSeconds;
	}

	/// <summary>
	/// Only a strictly higher score counts. A tie returns false and uploads nothing. The upload
	/// carries the run's start and end as whole epoch seconds before the new best is saved.
	/// </summary>
	public bool CheckBestScore()
	{
		if (data.currentScore > data.bestScore)
		{
			st = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0);
			LoginManager.RankData rankData = new LoginManager.RankData();
			rankData.start_time = (long)startTime;
			rankData.end_time = (long)st.TotalSeconds;
			rankData.score = data.currentScore;
			SingletonBaseMono<LoginManager>.Instance.UpLoadRank(rankData);
			data.bestScore = data.currentScore;
			PlayerPrefs.SetInt("CyberCatBestScore", data.bestScore);
			return true;
		}
		return false;
	}

	/// <summary>
	/// The last score is always overwritten, while today's best changes only when it is beaten.
	/// </summary>
	public void CheckBestToday()
	{
		data.todayLastScore = data.currentScore;
		PlayerPrefs.SetInt("CyberCatTodayLastScore", data.currentScore);
		if (data.currentScore > data.todayBestScore)
		{
			data.todayBestScore = data.currentScore;
			PlayerPrefs.SetInt("CyberCatTodayBestScore", data.todayBestScore);
		}
	}

	/// <summary>
	/// Deactivates the player once it is more than 20 world units below the camera.
	/// </summary>
	public void PlayerEnable()
	{
		if (player.gameObject.activeInHierarchy && player.transform.position.y + 20f < gameCamear.transform.position.y)
		{
			player.gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// A score of 0 is also a multiple of 5, so this raises the flag at the start of a run too.
	/// </summary>
	private void CheckVolColorChange()
	{
		if (data.currentScore % 5 == 0 && !needChangeVol)
		{
			needChangeVol = true;
		}
	}

	/// <summary>
	/// Meant to be called every frame. It blends the bloom tint toward the color for colorIndex
	/// 1–4. Any other index leaves the tint and the flag untouched.
	/// </summary>
	public void ChangeVolColor()
	{
		if (needChangeVol)
		{
			switch (colorIndex)
			{
			case 1:
				changeColorVol(Color.blue);
				break;
			case 2:
				changeColorVol(Color.green);
				break;
			case 3:
				changeColorVol(Color.red);
				break;
			case 4:
				changeColorVol(Color.white);
				break;
			}
		}
	}

	/// <summary>
	/// Lerp with t = deltaTime moves a fraction of the remaining distance each frame. The flag
	/// clears only once the tint compares equal to the target.
	/// </summary>
	private void changeColorVol(Color col)
	{
		globleBloom.tint.value = Color.Lerp(globleBloom.tint.value, col, 1f * Time.deltaTime);
		if (globleBloom.tint.value == col)
		{
			needChangeVol = false;
		}
	}

	/// <summary>
	/// Viewport (1,1) maps to the top-right world corner and (0,0) to the bottom-left. The top
	/// enemy is placed on the top edge in the column chosen when it was armed.
	/// </summary>
	private void GetScreenHeightAndWeight()
	{
		screenTopY = gameCamear.ViewportToWorldPoint(Vector3.one).y;
		screenBtmY = gameCamear.ViewportToWorldPoint(Vector3.zero).y;
		topEnemy.transform.position = new Vector3(topEnemyX, screenTopY, 0f);
	}

	/// <summary>
	/// Arms the top enemy on the player's side of the screen, using x ≥ 0 for the right side, and
	/// shows the warning there. The call is ignored while a warning is already up or the player is
	/// rushing.
	/// </summary>
	public void WhenToLiveTopEnemy()
	{
		if (!view.warnning.gameObject.activeInHierarchy && !player.isRush)
		{
			topEnemy.rig.velocity = Vector2.zero;
			topEnemyIsRdy = true;
			topEnemyDelta = 0f;
			if (player.transform.position.x >= 0f)
			{
				topEnemyX = wallRightX / 2f;
				view.warnning.anchoredPosition = new Vector2(200f, -666f);
			}
			else
			{
				topEnemyX = wallLeftX / 2f;
				view.warnning.anchoredPosition = new Vector2(-200f, -666f);
			}
			view.warnning.gameObject.SetActive(value: true);
		}
	}

	/// <summary>
	/// Adds deltaTime on each call, so it expects to be called once per frame. After more than 3
	/// seconds it positions and activates the top enemy and hides the warning.
	/// </summary>
	public void TopEnemyLive()
	{
		if (topEnemyIsRdy)
		{
			topEnemyDelta += Time.deltaTime;
			if (topEnemyDelta > 3f)
			{
				topEnemyIsRdy = false;
				topEnemyDelta = 0f;
				GetScreenHeightAndWeight();
				topEnemy.gameObject.SetActive(value: true);
				view.warnning.gameObject.SetActive(value: false);
			}
		}
	}

	/// <summary>
	/// An ad revive is offered only when both the best and current scores exceed 5 and fewer than
	/// three ad revives have been used.
	/// </summary>
	public bool GetAds()
	{
		if (data.bestScore > 5 && data.currentScore > 5 && data.canUseAdsCount < 3)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Compares today's date as a yyyyMMdd integer with the stored one. A later day always yields a
	/// larger number, even across month and year boundaries. A missing key counts as a new day, and
	/// the stored date is updated whenever the method returns true.
	/// </summary>
	public bool CheckIsNewDate()
	{
		st = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0);
		dateNowInt = int.Parse(DateTime.Today.ToString("yyyyMMdd"));
		if (PlayerPrefs.HasKey("CybeCatDate"))
		{
			dateHaveInt = PlayerPrefs.GetInt("CybeCatDate");
		}
		else
		{
			PlayerPrefs.SetInt("CybeCatDate", dateNowInt);
			dateHaveInt = dateNowInt;
			return true;
		}
		if (dateNowInt > dateHaveInt)
		{
			PlayerPrefs.SetInt("CybeCatDate", dateNowInt);
			dateHaveInt = dateNowInt;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Toggles invincibility. The bottom killer is hidden while it is on, and the player's child
	/// object named "WuDi" mirrors the state. AddCatCan and PlayerRush each call it once, so those
	/// calls must stay paired.
	/// </summary>
	private void BeHero()
	{
		isHero = !isHero;
		bottomKill.gameObject.SetActive(!isHero);
		player.transform.Find("WuDi").gameObject.SetActive(isHero);
	}

	private void NewReviveCard()
	{
		data.playerReviveCard = 1;
		view.gameReviveIMG.enabled = true;
		view.reviveCard.gameObject.SetActive(value: true);
	}

	public void ReviveCardOn(Vector3 pos)
	{
		view.reviveCard.transform.position = pos;
		view.reviveCard.gameObject.SetActive(value: true);
	}

	/// <summary>
	/// Accepts a card only when the player holds none, so at most one is held at a time.
	/// </summary>
	public void AddReviveCard()
	{
		if (data.playerReviveCard <= 0)
		{
			AudioManager.Instance.OneShotSound(AudioManager.Instance.eatReviveCard);
			data.playerReviveCard++;
			view.reviveCard.gameObject.SetActive(value: false);
			view.gameReviveIMG.enabled = true;
		}
	}

	/// <summary>
	/// The ads error panel hides itself after being visible for more than a second. Its timer
	/// resets only when the panel hides.
	/// </summary>
	private void Update()
	{
		if (adsWrongPanel.gameObject.activeInHierarchy)
		{
			closeTime += Time.deltaTime;
			if (closeTime > 1f)
			{
				closeTime = 0f;
				adsWrongPanel.gameObject.SetActive(value: false);
			}
		}
		MsgBoxControl.Instance.OnTryExecuteHead();
	}

	public void AddCatCan()
	{
		view.catCanGrid.GetChild(data.catCanNum).gameObject.SetActive(value: true);
		data.catCanNum++;
		AudioManager.Instance.OneShotSound(AudioManager.Instance.eatCan);
		if (data.catCanNum <= 9)
		{
			return;
		}
		BeHero();
		player.GetComponent<BoxCollider2D>().isTrigger = true;
		player.rig.simulated = false;
		player.isRush = true;
		for (int offset = 5; offset < 8; offset++)
		{
			if (!lineGroupCtr.lineDic.ContainsKey(player.currentLineID + offset))
			{
				continue;
			}
			int key = player.currentLineID + offset;
			if (lineGroupCtr.lineDic[key].enemy != null)
			{
				RemoveEnemy(lineGroupCtr.lineDic[key].enemy);
			}
			if (lineGroupCtr.lineDic[player.currentLineID + offset].flyEnemy != null)
			{
				RemoveEnemy(lineGroupCtr.lineDic[key].flyEnemy);
			}
			if (lineGroupCtr.lineDic[key].anotherLine != null)
			{
				if (lineGroupCtr.lineDic[key].anotherLine.enemy != null)
				{
					RemoveEnemy(lineGroupCtr.lineDic[key].anotherLine.enemy);
				}
				if (lineGroupCtr.lineDic[key].anotherLine.flyEnemy != null)
				{
					RemoveEnemy(lineGroupCtr.lineDic[key].anotherLine.flyEnemy);
				}
			}
		}
		for (int k = 0; k < enemyList.Count; k++)
		{
			if (enemyList[k] == null)
			{
				enemyList.Remove(enemyList[k]);
				k--;
			}
			else if (enemyList[k].currentLine != null && (enemyList[k].currentLine.id == player.currentLineID + 5 || enemyList[k].currentLine.id == player.currentLineID + 6 || enemyList[k].currentLine.id == player.currentLineID + 7))
			{
				RemoveEnemy(enemyList[k]);
				k--;
			}
		}
		newRushPos = new Vector3(0f, player.transform.position.y + 33f, 0f);
		data.catCanNum = 0;
		for (int j = 0; j < view.catCanGrid.childCount; j++)
		{
			view.catCanGrid.GetChild(j).gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Removes the enemy from the tracking list and destroys its GameObject. Destroy takes effect
	/// at the end of the frame.
	/// </summary>
	private void RemoveEnemy(EnemyCtr enemy)
	{
		if (enemyList.Contains(enemy))
		{
			enemyList.Remove(enemy);
		}
		UnityEngine.Object.Destroy(enemy.gameObject);
	}

	public void AddGoldCoin()
	{
		data.GoldCoin++;
		AudioManager.Instance.OneShotSound(AudioManager.Instance.wheelRound);
		view.gameGoldCoinTxt.text = data.GoldCoin.ToString();
	}

	/// <summary>
	/// Wipes every saved key but restores the cheat key so the cheat panel stays available.
	/// </summary>
	private void DeletGameSave()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("CyberCatCheat", 1);
	}

	/// <summary>
	/// Eases the player toward newRushPos at 1.5 × deltaTime per frame and faces it by the sign of
	/// x. Once it is within 1 unit below the target, physics is restored, BeHero toggles
	/// invincibility back off and the collider becomes solid again.
	/// </summary>
	public void PlayerRush()
	{
		player.transform.position = Vector3.Lerp(player.transform.position, newRushPos, Time.deltaTime * 1.5f);
		if (player.transform.position.x > 0f)
		{
			player.transform.localScale = new Vector2(-1f, 1f);
		}
		else
		{
			player.transform.localScale = new Vector2(1f, 1f);
		}
		if (!(newRushPos.y - 1f < player.transform.position.y))
		{
			return;
		}
		player.rig.velocity = Vector2.zero;
		player.rig.simulated = true;
		player.isRush = false;
		BeHero();
		player.GetComponent<BoxCollider2D>().isTrigger = false;
	}

	/// <summary>
	/// A hidden toggle: more than 50 taps set the cheat key, and more than 20 taps clear it. The
	/// panel's visibility changes only at the next InitFunc.
	/// </summary>
	private void OnClickCredit()
	{
		clickCreditCount++;
		if (PlayerPrefs.HasKey("CyberCatCheat"))
		{
			if (clickCreditCount > 20)
			{
				clickCreditCount = 0;
				PlayerPrefs.DeleteKey("CyberCatCheat");
			}
		}
		else if (clickCreditCount > 50)
		{
			clickCreditCount = 0;
			PlayerPrefs.SetInt("CyberCatCheat", 1);
		}
	}

	/// <summary>
	/// Adds 100 gold regardless of the two arguments.
	/// </summary>
	private void CheatSkinAndAnimal(int animal, int skin)
	{
		AddPlayerGold(100);
	}

	/// <summary>
	/// Progress bars fill at count / 10, so 7 items show 0.7. The claim button replaces the bar at
	/// 10 or more. For animals, the button also requires that CheckAnimalAllHave is false.
	/// </summary>
	public void SkinAnimalItemTxt()
	{
		view.skinProcess.fillAmount = data.skinItemNum / 10f;
		view.animalProcess.fillAmount = data.animalItemNum / 10f;
		view.skinNumTxt.text = data.skinItemNum.ToString();
		view.animalNumTxt.text = data.animalItemNum.ToString();
		view.getSkinItemBtn.gameObject.SetActive(data.skinItemNum >= 10);
		view.skinProcessOBJ.gameObject.SetActive(data.skinItemNum < 10);
		view.getAnimalItemBtn.gameObject.SetActive(data.animalItemNum >= 10 && !CheckAnimalAllHave());
		view.animaProcessOBJ.gameObject.SetActive(!view.getAnimalItemBtn.gameObject.activeSelf);
	}

	/// <summary>
	/// Ownership is the mere existence of a key with the skin id appended, whatever its value. This
	/// checks ids 0, 4, 8 and 12.
	/// </summary>
	public bool CheckAnimalAllHave()
	{
		if (PlayerPrefs.HasKey("CyberCatHasSkin_0") && PlayerPrefs.HasKey("CyberCatHasSkin_4") && PlayerPrefs.HasKey("CyberCatHasSkin_8") && PlayerPrefs.HasKey("CyberCatHasSkin_12"))
		{
			return true;
		}
		return false;
	}

	public void ChangeSkinItem(int num)
	{
		data.skinItemNum += num;
		PlayerPrefs.SetInt("CyberCatSkinNum", data.skinItemNum);
		SkinAnimalItemTxt();
		GetItemsMsgOut(num);
	}

	public void ChangeAnimalItem(int num)
	{
		data.animalItemNum += num;
		PlayerPrefs.SetInt("CyberCatAnimalNum", data.animalItemNum);
		SkinAnimalItemTxt();
		GetItemsMsgOut(num, isSkin: false);
	}

	/// <summary>
	/// Each ad wrapper below calls the ads singleton only when its Instance is not null.
	/// </summary>
	public void LoadALLADs()
	{
		if (SingletonBaseMono<AdsControl>.Instance != null)
		{
			SingletonBaseMono<AdsControl>.Instance.LoadExpressBannerAd();
			SingletonBaseMono<AdsControl>.Instance.LoadRewardAd();
			SingletonBaseMono<AdsControl>.Instance.LoadFullScreenVideoAd();
		}
	}

	public void LoadBANNER()
	{
		if (SingletonBaseMono<AdsControl>.Instance != null)
		{
			SingletonBaseMono<AdsControl>.Instance.LoadExpressBannerAd();
		}
	}

	public void LoadInterstiAD()
	{
		if (SingletonBaseMono<AdsControl>.Instance != null)
		{
			SingletonBaseMono<AdsControl>.Instance.LoadExpressInterstitialAd();
		}
	}

	public void LoadREWARD()
	{
		if (SingletonBaseMono<AdsControl>.Instance != null)
		{
			SingletonBaseMono<AdsControl>.Instance.LoadRewardAd();
		}
	}

	public void ShowBANNER()
	{
		if (SingletonBaseMono<AdsControl>.Instance != null)
		{
			SingletonBaseMono<AdsControl>.Instance.ShowExpressBannerAd();
		}
	}

	public void ShowInterstiAD()
	{
		if (SingletonBaseMono<AdsControl>.Instance != null)
		{
			SingletonBaseMono<AdsControl>.Instance.ShowExpressInterstitialAd();
		}
	}

	public void ShowFullScreen()
	{
		if (SingletonBaseMono<AdsControl>.Instance != null)
		{
			SingletonBaseMono<AdsControl>.Instance.ShowFullScreenVideoAd();
		}
	}

	private void OnClickPauseToRestart()
	{
		ResetGame(needRestart: true);
		ShowFullScreen();
	}

	private void JustShowScreenAD(bool close)
	{
	}

	public void ShowReward(OnWatchAds watch)
	{
		if (SingletonBaseMono<AdsControl>.Instance != null)
		{
			SingletonBaseMono<AdsControl>.Instance.ShowRewardAd(watch);
		}
	}

	private void WatchRevive()
	{
		ShowReward(WatchReviveDone);
	}

	/// <summary>
	/// A completed ad revives the player and resumes play. A failed or skipped ad settles the run
	/// as a give-up.
	/// </summary>
	private void WatchReviveDone(bool watchdone)
	{
		if (watchdone)
		{
			OnClickWatchRewardForLive();
			SingletonBase<TrackEventPlugin>.Instance.TrackEvent("button_click_adsfuhuo", "", "");
		}
		else
		{
			OnClickGiveUp();
		}
	}

	private void WatchGoldx2()
	{
		ShowReward(WatchGoldx2Done);
	}

	/// <summary>
	/// The first payout was already added in OnClickGiveUp, so adding data.GoldCoin again doubles
	/// it before the field itself doubles. For example, 6 coins add 6 more to the save and the
	/// field becomes 12. If the count-up had finished, it restarts from tempCoin (6) and counts
	/// only the bonus. If it is still running, its loop picks up the new total by itself.
	/// </summary>
	private void WatchGoldx2Done(bool done)
	{
		if (!done)
		{
			return;
		}
		SingletonBase<TrackEventPlugin>.Instance.TrackEvent("button_click_adsx2", "", "");
		data.playerHaveGoldCoin += data.GoldCoin;
		PlayerPrefs.SetInt("CyberCatGoldCoin", data.playerHaveGoldCoin);
		data.GoldCoin *= 2;
		view.deadGoldCoinTxt.text = data.GoldCoin.ToString();
		view.adsGoldx2Btn.gameObject.SetActive(value: false);
		if (checkOutDone)
		{
			StartCoroutine(DisplayCoin());
			view.deadStoreRedtip.enabled = (skinFunc as SkinStore).CheckEnoughtMoney();
		}
	}

	private void OnClickGetSkinGift()
	{
		StartCoroutine(OnClickGetSkin());
	}

	private void ClickGetAnimalGift()
	{
		StartCoroutine(OnClickGetAnimalGift());
	}

	/// <summary>
	/// Plays the card animation: 1 s, one sprite per 0.1 s, then 1 s more. Eight frames take about
	/// 2.8 s. Only after that does it award a skin and spend 10 items.
	/// </summary>
	private IEnumerator OnClickGetSkin()
	{
		view.cardAniPar.gameObject.SetActive(value: true);
		view.cardAniSpr.gameObject.SetActive(value: true);
		yield return timer2;
		indexCardAni = 0;
		while (indexCardAni < view.cardAni.Count)
		{
			view.cardAniSpr.sprite = view.cardAni[indexCardAni];
			indexCardAni++;
			yield return timer;
		}
		yield return timer2;
		(skinFunc as SkinStore).CheckSkin();
		data.skinItemNum -= 10;
		PlayerPrefs.SetInt("CyberCatSkinNum", data.skinItemNum);
		SkinAnimalItemTxt();
		view.getSkinItemBtn.gameObject.SetActive(value: false);
		view.skinProcessOBJ.gameObject.SetActive(value: true);
		view.cardAniSpr.gameObject.SetActive(value: false);
		view.cardAniPar.gameObject.SetActive(value: false);
	}

	private IEnumerator OnClickGetAnimalGift()
	{
		view.cardAniPar.gameObject.SetActive(value: true);
		view.cardAniSpr2.gameObject.SetActive(value: true);
		yield return timer2;
		indexCardAni = 0;
		while (indexCardAni < view.cardAni2.Count)
		{
			view.cardAniSpr2.sprite = view.cardAni2[indexCardAni];
			indexCardAni++;
			yield return timer;
		}
		yield return timer2;
		(skinFunc as SkinStore).CheckAnimal();
		data.animalItemNum -= 10;
		PlayerPrefs.SetInt("CyberCatAnimalNum", data.animalItemNum);
		view.getAnimalItemBtn.gameObject.SetActive(value: false);
		view.animaProcessOBJ.gameObject.SetActive(value: true);
		SkinAnimalItemTxt();
		AudioManager.Instance.OneShotSound(AudioManager.Instance.getItem);
		view.cardAniSpr2.gameObject.SetActive(value: false);
		view.cardAniPar.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Saves ownership of the skin and shows the reward panel. The use button's listeners are
	/// cleared first so only this skin index stays bound.
	/// </summary>
	public void GetSkinMsgOut(int skinIndex)
	{
		view.getSkinIMG.sprite = player.animaSkin[skinIndex];
		IdlePlayer idlePlayer = view.getSkinIMG.GetComponent<IdlePlayer>();
		idlePlayer.skinID = skinIndex;
		idlePlayer.isSkinAni = true;
		idlePlayer.Start();
		PlayerPrefs.SetInt("CyberCatHasSkin_" + skinIndex, 0);
		SkinAnimalItemTxt();
		view.getItemsBG.gameObject.SetActive(value: false);
		view.getSkinBG.gameObject.SetActive(value: true);
		view.getSthItemPanel.gameObject.SetActive(value: true);
		view.giftFor7DayPanel.gameObject.SetActive(value: false);
		view.useThisSkinBtn.onClick.RemoveAllListeners();
		view.useThisSkinBtn.onClick.AddListener(delegate
		{
			OnClickUseSkin(skinIndex);
		});
		AudioManager.Instance.OneShotSound(AudioManager.Instance.getItem);
		ShowBANNER();
	}

	private void OnClickUseSkin(int skinIndex)
	{
		(skinFunc as SkinStore).OnClickSkinBtn(skinIndex);
	}

	public void CloseBanner()
	{
		SingletonBaseMono<AdsControl>.Instance.DisposeBannersAD();
	}

	public void GetItemsMsgOut(int num, bool isSkin = true)
	{
		if (isSkin)
		{
			view.itemIMG.sprite = view.skinitemIMG;
			view.itemTxt.sprite = view.skinItemTxt;
		}
		else
		{
			view.itemIMG.sprite = view.animaItemIMg;
			view.itemTxt.sprite = view.animalItemTxt;
		}
		view.getItemsNumTxt.text = num.ToString();
		view.getItemsBG.gameObject.SetActive(value: true);
		view.getSkinBG.gameObject.SetActive(value: false);
		view.getSthItemPanel.gameObject.SetActive(value: true);
		AudioManager.Instance.OneShotSound(AudioManager.Instance.getItem);
		ShowBANNER();
	}

	public void AdswrongTip(string str)
	{
		adsTxt.text = str;
		adsWrongPanel.SetActive(value: true);
	}

	/// <summary>
	/// Shows a flying can or gold icon at pos using a pool. The first inactive entry is reused;
	/// otherwise entry 0 is cloned under the same parent and added to the pool. Cloning needs at
	/// least one entry in canMoveObj.
	/// </summary>
	public void OpenCanMove(Vector2 pos, bool isGold, bool isLeftTopGold = false)
	{
		needCreatCatCanmove = true;
		for (int i = 0; i < canMoveObj.Count; i++)
		{
			if (!canMoveObj[i].gameObject.activeInHierarchy)
			{
				canMoveObj[i].GetComponent<CatCanMove>().isGold = isGold;
				canMoveObj[i].GetChild(0).GetComponent<Image>().sprite = (isGold ? view.goldSpr : view.catCanSpr);
				canMoveObj[i].GetComponent<CatCanMove>().isOverPane = isLeftTopGold;
				canMoveObj[i].gameObject.SetActive(value: true);
				canMoveObj[i].transform.position = pos;
				needCreatCatCanmove = false;
				break;
			}
		}
		if (needCreatCatCanmove)
		{
			RectTransform newCanMove = UnityEngine.Object.Instantiate(canMoveObj[0].gameObject, canMoveObj[0].transform.parent, worldPositionStays: false).GetComponent<RectTransform>();
			newCanMove.GetComponent<CatCanMove>().isGold = isGold;
			newCanMove.GetChild(0).GetComponent<Image>().sprite = (isGold ? view.goldSpr : view.catCanSpr);
			newCanMove.gameObject.SetActive(value: true);
			newCanMove.transform.position = pos;
			newCanMove.GetComponent<CatCanMove>().isOverPane = isLeftTopGold;
			canMoveObj.Add(newCanMove);
		}
	}
}
