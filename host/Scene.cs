/*
 * Scene builds in code the hierarchy that the game scripts and the host's commands rely on: the
 * camera, audio, the message box, the GameView UI tree, the player with its platform and walls,
 * and the GameController with its state objects, hazards and inactive prefab templates. Node is
 * the core helper: it walks a slash path, reuses children that already exist, creates missing
 * ones, and adds the requested components to the last one. Build runs the parts in a fixed order
 * because later parts consume earlier results: BuildView returns the view and start button,
 * BuildPlayer returns the player, and BuildController links them and looks up paths BuildView
 * created. Object names matter because Find, Show and these lookups address objects by name.
 */
using System;
using System.Collections.Generic;
using BlendModes;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// Does the Unity editor's part: builds, in code, the scene's objects, components, prefabs and
/// Inspector values that the scripts look up or read. Run again on every scene load.
/// </summary>
public static class Scene
{
    /// <summary>A drag of about 410 screen pixels gives the full normal force, which carries the cat one rope up.</summary>
    public const float JumpSensitivity = 4f, MaxNormalPower = 1650f, MaxPower = 2300f;

    /// <summary>The price tags the skin store's items show, by skin id.</summary>
    private static readonly int[] Prices = { 0, 400, 800, 999999, 200, 400, 800, 1600, 200, 400, 800, 1600, 200, 400, 800, 1600 };

    /// <summary>
    /// A created node gets a RectTransform only when its parent's transform is one, so everything
    /// under GameView becomes a UI rect. SetParent with false keeps local values. Calling Node
    /// again on an existing path reuses that object and adds the components once more.
    /// </summary>
    private static GameObject Node(Transform parent, string path, params Type[] types)
    {
        Transform t = parent;
        string[] parts = path.Split('/');
        for (int i = 0; i < parts.Length; i++)
        {
            // With a null parent, Find is skipped, so every call on a root path creates a new root
            // object rather than reusing one.
            Transform next = t?.Find(parts[i]);
            if (next == null)
            {
                bool rect = t is RectTransform;
                var go = new GameObject(parts[i], rect ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
                if (t != null) go.transform.SetParent(t, false);
                next = go.transform;
            }
            t = next;
        }
        // Components are added only to the final node of the path.
        foreach (Type type in types) t.gameObject.AddComponent(type);
        return t.gameObject;
    }

    /// <summary>
    /// Returns the first T on the end node, which is the new one unless a T was already there.
    /// </summary>
    private static T Add<T>(Transform parent, string path) where T : Component => Node(parent, path, typeof(T)).GetComponent<T>();
    /// <summary>
    /// Returns the same object, so creation can be wrapped inline.
    /// </summary>
    private static GameObject Off(GameObject go) { go.SetActive(false); return go; }
    /// <summary>
    /// A blank sprite that carries only its name.
    /// </summary>
    private static Sprite Spr(string name) => new Sprite { name = name };
    /// <summary>
    /// Names run from prefix0 to prefix(count-1).
    /// </summary>
    private static List<Sprite> Sprites(string prefix, int count)
    {
        var list = new List<Sprite>();
        for (int i = 0; i < count; i++) list.Add(Spr(prefix + i));
        return list;
    }
    /// <summary>
    /// The click listener hides the given panel. When the path is the panel itself, a click on the
    /// panel closes it.
    /// </summary>
    private static Button CloseButton(Transform parent, string path, GameObject panel)
    {
        Button b = Add<Button>(parent, path);
        b.onClick.AddListener(() => panel.SetActive(false));
        return b;
    }

    public static void Build()
    {
        // The MainCamera tag is what lets Camera.main, used by ShowWorld, find this camera. It
        // sits at z = -10, in front of the z = 0 world.
        var cameraGo = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        cameraGo.transform.position = new Vector3(0, 0, -10);

        // BuildController reads the view, the player and the start button, so it runs last.
        BuildAudio();
        BuildMessageBox();
        GameView view = BuildView(out Button enterBtn);
        PlayerCtr player = BuildPlayer();
        BuildController(view, player, enterBtn);
    }

    private static void BuildAudio()
    {
        var go = new GameObject("AudioManager");
        AudioManager audio = go.AddComponent<AudioManager>();
        audio.mainAudio = go.AddComponent<AudioSource>();
        audio.shortAudio = go.AddComponent<AudioSource>();
        audio.short2Audio = go.AddComponent<AudioSource>();
        // Each name must be a public field of AudioManager; each gets a blank clip named after
        // that field.
        foreach (string clip in new[] { "menuMusic", "gameMusic", "getItem", "beHit", "fireWork", "eatReviveCard", "eatCan", "wheelRound", "jump", "followEnemyJump", "followEnemyRdy" })
            typeof(AudioManager).GetField(clip).SetValue(audio, new AudioClip { name = clip });
        // The music source starts on the menu music, as it plays on awake.
        audio.mainAudio.clip = audio.menuMusic;
        audio.mainAudio.Play();
    }

    private static void BuildMessageBox()
    {
        // The dialog's tree sits under an inactive "root" child; the OK and close buttons call
        // OnClkOK and OnClkCancel on the box's uiMessageBox.
        var box = new GameObject("uiMessageBox", typeof(RectTransform));
        Transform t = box.transform;
        Off(Node(t, "root"));
        Add<Text>(t, "root/title");
        Add<Text>(t, "root/content");
        Add<Button>(t, "root/btnOk");
        Add<Text>(t, "root/btnOk/Text");
        Add<Button>(t, "root/btnClose");
        uiMessageBox ui = box.AddComponent<uiMessageBox>();
        t.Find("root/btnOk").GetComponent<Button>().onClick.AddListener(ui.OnClkOK);
        t.Find("root/btnClose").GetComponent<Button>().onClick.AddListener(ui.OnClkCancel);
    }

    private static GameView BuildView(out Button enterBtn)
    {
        // Because this root has a RectTransform, every node Node creates under it, including
        // GamePanel and the backgrounds, gets one too.
        var root = new GameObject("GameView", typeof(RectTransform));
        Transform r = root.transform;
        GameView view = root.AddComponent<GameView>();
        Transform canvas = Node(r, "Canvas", typeof(Canvas)).transform;

        // Start screen and logo: the tap anywhere is the start screen's button.
        enterBtn = Add<Button>(canvas, "StartScreen");
        // The start screen's Animator shares the object with the enter button and starts disabled,
        // as does the logo's.
        view.startScreen = enterBtn.gameObject.AddComponent<Animator>();
        view.startScreen.enabled = false;
        view.startLogo = Add<Animator>(canvas, "StartLogo");
        view.startLogo.enabled = false;
        LightAnima logoLight = Add<LightAnima>(canvas, "StartLogo/Light");
        logoLight.gameObject.AddComponent<Image>();
        logoLight.rightLight = Sprites("logoLight", 3);

        Add<Text>(canvas, "GlobleGold/Text");
        view.menuPanel = Off(Node(canvas, "MenuPanel")).transform;

        // Menu.
        Transform menu = Off(Node(canvas, "MenuView")).transform;
        Add<Text>(menu, "BestScoreIMG/BestScore");
        Add<Button>(menu, "Play");
        foreach (string p in new[] { "SkinProcess", "AnimalProcess" })
        {
            Add<Image>(menu, p + "/ProcessView/Contain/Process");
            Add<Text>(menu, p + "/ProcessView/Num");
        }
        // The skin and animal buttons start hidden.
        Off(Add<Button>(menu, "SkinBtn").gameObject);
        Off(Add<Button>(menu, "AnimalBtn").gameObject);
        Add<Button>(menu, "Rank");
        Off(Node(menu, "CardGiftBG"));
        Off(Add<Image>(menu, "CardGiftBG/CardAni").gameObject);
        Off(Add<Image>(menu, "CardGiftBG/CardAni2").gameObject);
        foreach (string b in new[] { "Setting", "Skin", "Wheel", "Gift7Day" }) Add<Button>(menu, b);
        Add<Image>(menu, "Gift7Day/CanGetGift");

        GameObject settings = Off(Node(menu, "SettingPanel"));
        // The close button is the settings panel object itself.
        CloseButton(menu, "SettingPanel", settings);
        Add<Button>(menu, "SettingPanel/CreditBG/IMG");
        Add<Toggle>(menu, "SettingPanel/IMG/Music");
        Add<Toggle>(menu, "SettingPanel/IMG/Effect");

        GameObject gift = Off(Node(menu, "7DayGiftPanel"));
        Add<Button>(menu, "7DayGiftPanel/GetGoldBtn");
        Add<Button>(menu, "7DayGiftPanel/Adsx2Gold");
        // Seven day cells, Day0 to Day6, each a non-interactable button with two mask images.
        for (int i = 0; i < 7; i++)
        {
            Add<Button>(menu, $"7DayGiftPanel/GiftGrid/Day{i}").interactable = false;
            Add<Image>(menu, $"7DayGiftPanel/GiftGrid/Day{i}/GiftHasMask");
            Add<Image>(menu, $"7DayGiftPanel/GiftGrid/Day{i}/HaveMark");
        }
        CloseButton(menu, "7DayGiftPanel/Close", gift);

        GameObject wheel = Off(Node(menu, "WheelBetPanel"));
        Node(menu, "WheelBetPanel/Pool", typeof(GridLayoutGroup));
        // Seven prize cells placed at x = -860 + 400·i (from -860 to 1540), each with a 300 by 300
        // trigger box.
        string[] prizes = { "1_Animal", "1_Skin", "2_Animal", "2_Skin", "Skin", "3_Animal", "3_Skin" };
        for (int i = 0; i < prizes.Length; i++)
        {
            GameObject item = Node(menu, "WheelBetPanel/Pool/" + prizes[i], typeof(Image), typeof(BoxCollider2D));
            ((RectTransform)item.transform).anchoredPosition = new Vector2(-860 + 400 * i, 0);
            item.GetComponent<BoxCollider2D>().size = new Vector2(300, 300);
            item.GetComponent<BoxCollider2D>().isTrigger = true;
        }
        Node(menu, "WheelBetPanel/WheelBG", typeof(Button), typeof(Image));
        Add<Text>(menu, "WheelBetPanel/WheelBG/Text");
        Add<Text>(menu, "WheelBetPanel/WheelBG/Text2");
        // The light ring gets a 100 by 100 trigger, is placed at x = 540, and has a Rigidbody2D
        // with zero gravity.
        GameObject ring = Node(menu, "WheelBetPanel/LightRing", typeof(Image), typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(LightRing));
        ((RectTransform)ring.transform).anchoredPosition = new Vector2(540, 0);
        ring.GetComponent<BoxCollider2D>().isTrigger = true;
        ring.GetComponent<BoxCollider2D>().size = new Vector2(100, 100);
        ring.GetComponent<Rigidbody2D>().gravityScale = 0;
        CloseButton(menu, "WheelBetPanel/Close", wheel);

        // Reward panel.
        GameObject getItem = Off(Node(canvas, "GetItem"));
        Add<Image>(canvas, "GetItem/GetItems/ItemTxtIMG");
        Add<Image>(canvas, "GetItem/GetItems/ItemTxtIMG/IMG");
        Add<Text>(canvas, "GetItem/GetItems/ItemTxtIMG/Num");
        // The new-skin preview plays its idle animation.
        Node(canvas, "GetItem/GetSkin/NewSkin", typeof(Image), typeof(IdlePlayer)).GetComponent<IdlePlayer>().needPlay = true;
        Add<Button>(canvas, "GetItem/GetSkin/Btn");
        CloseButton(canvas, "GetItem/Close", getItem);

        // In-game view, with the cheat panel.
        Transform game = Off(Node(canvas, "GameView")).transform;
        Add<Text>(game, "Gold/Text");
        Add<Button>(game, "Pause");
        Off(Node(game, "Warning"));
        // Ten can icons, Can0 to Can9, start hidden, and the revive icon starts disabled.
        for (int i = 0; i < 10; i++) Off(Add<Image>(game, "ReWard/Contain/Can" + i).gameObject);
        Add<Image>(game, "ReWard/Revive").enabled = false;
        Add<Image>(game, "DownPos");
        Add<Image>(game, "DownHoldPos");
        // Cheat buttons, reachable with click GameView/Canvas/GameView/Cheat/NAME.
        foreach (string b in new[] { "AddScore", "RemoveScore", "TopEnemy", "WuDi", "ReviveCard", "Catcan", "DeletScore", "AddSkinItem", "AddAnimalItem", "SureSkinNum" })
            Add<Button>(game, "Cheat/" + b);
        Add<InputField>(game, "Cheat/InputSkinNum");

        // Pause panel.
        Transform pause = Off(Node(canvas, "PausePanel")).transform;
        view.pausePanel = pause;
        foreach (string b in new[] { "BackToPlay", "BackToMain", "Restart" }) Add<Button>(pause, b);

        // Game-over view: the ad offer, the gift tip and the over panel.
        Transform over = Off(Node(canvas, "OverView")).transform;
        Off(Node(over, "BG/AdPanel"));
        Add<Button>(over, "BG/AdPanel/WatchAds");
        Add<Button>(over, "BG/AdPanel/GiveUp");
        Off(Node(over, "BG/AddGoldTip"));
        Add<Text>(over, "BG/AddGoldTip/Text");
        Transform op = Off(Node(over, "OverPanel")).transform;
        view.overPanel = op;
        foreach (string b in new[] { "Main", "Restart", "Share", "Rank", "IMG/TakeReWard", "IMG2/AdsGoldx2", "Store" }) Add<Button>(op, b);
        foreach (string t in new[] { "BestScoreIMG/BestScore", "CurrentScore", "IMG/TakeReWard/DeadGiftTxt", "IMG2/Gold/Text", "PlayerHaveGold/Text" }) Add<Text>(op, t);
        Off(Node(op, "CurrentBestScoreIMG"));
        Off(Node(op, "IMG/PlayerAni", typeof(Image), typeof(IdlePlayer))).GetComponent<IdlePlayer>().needPlay = true;
        Add<Image>(op, "Store/RedTip");
        // The dead-gold animation has five hidden piles, Pile0 to Pile4.
        view.deadGold = Off(Node(op, "DeadGold", typeof(Animator))).transform;
        for (int i = 0; i < 5; i++) Off(Node(op, "DeadGold/Pile" + i));

        // Skin store: four animals of four skins.
        Transform skin = Off(Node(canvas, "SkinPanel")).transform;
        Transform skinView = Node(skin, "SkinView").transform;
        // A 4 by 4 store grid: group g sits at y = -300·g, item i at x = 250·i, and skinID = g·4 +
        // i runs from 0 to 15. Group 2, item 3 gives id 11, whose price tag reads 1600.
        for (int g = 0; g < 4; g++)
        {
            GameObject group = Node(skinView, "Group" + g, typeof(SkinScrollViewGroup), typeof(uiSkinGroup), typeof(CanvasGroup));
            group.transform.localPosition = new Vector3(0, -300 * g, 0);
            for (int i = 0; i < 4; i++)
            {
                GameObject item = Node(group.transform, "Item" + i, typeof(SkinScrollViewItem), typeof(uiSkinItem), typeof(CanvasGroup));
                item.transform.localPosition = new Vector3(250 * i, 0, 0);
                Node(item.transform, "Lock", typeof(Image), typeof(Animator)).GetComponent<Animator>().enabled = false;
                Add<Image>(item.transform, "LockIMG");
                IdlePlayer idle = Node(item.transform, "IMGAnimal", typeof(Image), typeof(IdlePlayer)).GetComponent<IdlePlayer>();
                idle.isSkinAni = true;
                idle.isSkinStore = true;
                idle.skinID = g * 4 + i;
                Add<Text>(item.transform, "NeedMoney").text = Prices[g * 4 + i].ToString();
            }
        }
        // The scroll view is added after all groups and items exist under it.
        skinView.gameObject.AddComponent<SkinScrollView>();
        foreach (string b in new[] { "ADs", "Use", "Buy", "Back", "CanLock" }) Add<Button>(skin, b);
        foreach (string i in new[] { "SpecialBtn", "Light", "Have" }) Add<Image>(skin, i);
        // Back only hides the skin panel.
        skin.Find("Back").GetComponent<Button>().onClick.AddListener(() => skin.gameObject.SetActive(false));

        // Share picture.
        view.shareBG = Off(Add<Image>(canvas, "ShareBG").gameObject).GetComponent<Image>();
        // The share score text and the QR node sit under ShareBG, so they show only with it.
        view.shareScore = Add<Text>(canvas, "ShareBG/Score");
        view.erweima = Off(Node(canvas, "ShareBG/QRCode"));
        view.closeShareBG = CloseButton(canvas, "ShareBG/Close", view.shareBG.gameObject).gameObject;

        // Flying pickup icons and the ad error tip.
        for (int i = 0; i < 3; i++)
        {
            // The icon is created first, and the next line then finds the same CanMove node, adds
            // CatCanMove to it and hides it.
            Add<Image>(canvas, $"CanMove{i}/Icon");
            Off(Node(canvas, "CanMove" + i, typeof(CatCanMove)));
        }
        Off(Node(canvas, "AdsWrong"));
        Add<Text>(canvas, "AdsWrong/Text");

        // The world part of the game view: floor counter, record marks, revive card, fireworks.
        Transform gp = Node(r, "GamePanel").transform;
        view.gamePanel = gp;
        Add<Canvas>(gp, "Canvas");
        Add<Text>(gp, "Canvas/FloorNumTxt");
        Node(gp, "SceneGroup/EnemyGroup");
        foreach (string mark in new[] { "BestScore", "TodayBest", "LastScore" })
        {
            // The three record marks start hidden, each with a disabled Animator and a text child.
            Off(Node(gp, "ScoreCanvas/" + mark, typeof(Animator))).GetComponent<Animator>().enabled = false;
            Add<Text>(gp, $"ScoreCanvas/{mark}/Text");
        }
        // The revive card is a hidden trigger. Its name matches Show's pickup filter once it is
        // active.
        GameObject card = Off(Node(gp, "ReviveCard", typeof(SpriteRenderer), typeof(BoxCollider2D)));
        card.GetComponent<BoxCollider2D>().isTrigger = true;
        view.fireWork = Add<ParticleSystem>(gp, "FireWork");
        view.lastScoreFireWork = Add<ParticleSystem>(gp, "LastScoreFireWork");
        view.todayFireWork = Add<ParticleSystem>(gp, "TodayFireWork");
        // The start coin at (2, -1) and the start can at (-2, -1) start hidden.
        view.startCoin = Pickup(gp, "StartGoldCoin", new Vector3(2, -1, 0));
        view.startCan = Pickup(gp, "StartCatCan", new Vector3(-2, -1, 0));
        view.startCoin.SetActive(false);
        view.startCan.SetActive(false);

        // Sprites that are Inspector values: blank placeholders.
        foreach (string s in new[] { "lockIMG", "unLockIMG", "canUnlock", "cantUnLock", "canBuy", "cantBuy", "wheelFree", "wheelNormal", "wheelLock", "skinitemIMG", "animaItemIMg", "skinItemTxt", "animalItemTxt", "goldSpr", "catCanSpr" })
            typeof(GameView).GetField(s).SetValue(view, Spr(s));
        // Six frames each, named cardAni0 to cardAni5 and cardAni2_0 to cardAni2_5.
        view.cardAni = Sprites("cardAni", 6);
        view.cardAni2 = Sprites("cardAni2_", 6);

        // Two backgrounds that leapfrog; each has two pieces with a neon sign on them.
        for (int b = 0; b < 2; b++)
        {
            // Two backgrounds, at y = 0 and y = 90, are added to bgtran in that order. Each holds
            // two pieces at local y = 0 and 45, and each piece has a Neon with a blend effect that
            // BuildController looks up by path.
            Transform bg = Node(r, "BG" + b).transform;
            bg.position = new Vector3(0, 90 * b, 0);
            view.bgtran.Add(bg);
            for (int p = 0; p < 2; p++)
            {
                Add<SpriteRenderer>(bg, "Piece" + p).transform.localPosition = new Vector3(0, 45 * p, 0);
                Node(bg, $"Piece{p}/Neon", typeof(SpriteRenderer), typeof(BlendModeEffect));
            }
        }
        // The red light lives under SceneGroup in the game panel.
        Add<RedLight>(gp, "SceneGroup/RedLight").gameObject.AddComponent<SpriteRenderer>();
        return view;
    }

    /// <summary>
    /// A 0.8 by 0.8 trigger box at the given position. A null parent makes the pickup a root
    /// object.
    /// </summary>
    private static GameObject Pickup(Transform parent, string name, Vector3 pos)
    {
        GameObject go = Node(parent, name, typeof(SpriteRenderer), typeof(BoxCollider2D));
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        go.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        go.transform.position = pos;
        return go;
    }

    private static PlayerCtr BuildPlayer()
    {
        // The starting platform, one grid step below the first rope.
        var platform = new GameObject("StartLine", typeof(EdgeCollider2D), typeof(SpriteRenderer), typeof(Linectr));
        // The platform sits at y = -9, stretched 10.8 wide. The player starts at -8.5, just above
        // it.
        platform.transform.position = new Vector3(0, -9, 0);
        platform.transform.localScale = new Vector3(10.8f, 1, 1);

        // Walls tagged Wall stand at x = ±5.9, each 1 wide and 100000 tall.
        foreach (float x in new[] { -5.9f, 5.9f })
        {
            var wall = new GameObject(x < 0 ? "WallLeft" : "WallRight", typeof(BoxCollider2D)) { tag = "Wall" };
            wall.transform.position = new Vector3(x, 0, 0);
            wall.GetComponent<BoxCollider2D>().size = new Vector2(1, 100000);
        }

        // The player is tagged Player on layer 8, with gravity scale 5 and rotation frozen.
        var go = new GameObject("Player", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Rigidbody2D)) { tag = "Player", layer = 8 };
        go.transform.position = new Vector3(0, -8.5f, 0);
        Rigidbody2D rig = go.GetComponent<Rigidbody2D>();
        rig.gravityScale = 5;
        rig.freezeRotation = true;
        // Trail children per animal, plus a hidden WuDi child.
        foreach (string trail in new[] { "TrailCat", "TrailDog", "TrailFrog", "TrailMouse" }) Node(go.transform, trail);
        Off(Node(go.transform, "WuDi"));
        PlayerCtr player = go.AddComponent<PlayerCtr>();
        // Sixteen skins, skin0 to skin15, matching the sixteen store ids.
        player.animaSkin = Sprites("skin", 16);
        player.jumpSensitiviy = JumpSensitivity;
        player.maxNormalPower = MaxNormalPower;
        player.maxPower = MaxPower;
        // Frame intervals in seconds for the player's animations.
        player.aniDeltaTime = 0.05f;
        player.idleDeltaTime = 0.15f;
        // The aiming arrow starts hidden and has eight renderers, Arrow0 to Arrow7.
        player.arrowSprite = Off(Node(go.transform, "Arrow")).transform;
        for (int i = 0; i < 8; i++) player.arrowList.Add(Add<SpriteRenderer>(player.arrowSprite, "Arrow" + i));
        player.shake = Add<SpriteRenderer>(go.transform, "Shake");
        player.shake.gameObject.SetActive(false);
        // Learn is a separate root object that starts hidden.
        player.learn = Off(new GameObject("Learn"));
        return player;
    }

    private static void BuildController(GameView view, PlayerCtr player, Button enterBtn)
    {
        var go = new GameObject("GameController") { tag = "GameController" };
        GameControll ctr = go.AddComponent<GameControll>();
        // The data and the rope group share the controller's object.
        GameDataBase data = go.AddComponent<GameDataBase>();
        LineGroup lines = go.AddComponent<LineGroup>();
        // Spacing used for ropes; the existing platform comment calls this one grid step.
        ctr.lineGridDelta = 6;
        ctr.player = player;
        ctr.view = view;
        ctr.data = data;
        // Controller and player hold references to each other.
        player.ctr = ctr;
        // Every IdlePlayer found under the view gets the player reference.
        foreach (IdlePlayer idle in view.GetComponentsInChildren<IdlePlayer>()) idle.player = player;

        // The state objects are children of the controller; StartScreen gets the button created in
        // BuildView.
        Node(go.transform, "StartScreen", typeof(StartScreen)).GetComponent<StartScreen>().enterBtn = enterBtn;
        Node(go.transform, "MenuState", typeof(MenuState));
        PlayingState playing = Add<PlayingState>(go.transform, "PlayingState");
        // For each background and piece, in the order BG0 Piece0, BG0 Piece1, BG1 Piece0, BG1
        // Piece1, this adds the neon renderer, its blend effect and a new Fog renderer. The three
        // lists therefore stay index-aligned with four entries each.
        foreach (Transform bg in view.bgtran)
        {
            for (int p = 0; p < 2; p++)
            {
                Transform neon = bg.Find($"Piece{p}/Neon");
                playing.pinkeColorList.Add(neon.GetComponent<SpriteRenderer>());
                playing.blendColorList.Add(neon.GetComponent<BlendModeEffect>());
                playing.fogColorList.Add(Add<SpriteRenderer>(neon, "Fog"));
            }
        }
        Node(go.transform, "PauseState", typeof(PauseState));
        Node(go.transform, "OverState", typeof(OverState));

        // The hazards: the bottom one, and the top enemy that drops after a warning.
        var bottom = new GameObject("BottomKill", typeof(BoxCollider2D), typeof(EnemyBottomKill));
        // The bottom hazard is a 20 by 1 trigger at y = -12, three below the platform. ShowWorld
        // reports its height.
        bottom.transform.position = new Vector3(0, -12, 0);
        bottom.GetComponent<BoxCollider2D>().isTrigger = true;
        bottom.GetComponent<BoxCollider2D>().size = new Vector2(20, 1);
        ctr.bottomKill = bottom.GetComponent<EnemyBottomKill>();
        // Built by Enemy, so the top enemy starts inactive. Its Enemy tag is replaced with
        // Untagged, and its box becomes a 2 by 1 trigger.
        EnemyCtr top = Enemy<EnemyTop>("TopKill", EnemyType.Standup, 0, 1);
        top.tag = "Untagged";
        top.GetComponent<BoxCollider2D>().isTrigger = true;
        top.GetComponent<BoxCollider2D>().size = new Vector2(2, 1);
        top.rig = top.GetComponent<Rigidbody2D>();
        ctr.topEnemy = top;

        // Prefabs: inactive templates.
        lines.prefab = Rope("Line");
        // Full and half ropes are both inactive templates tagged Line.
        lines.halfPrefab = Rope("HalfLine");
        lines.player = player;
        lines.ctr = ctr;
        // Pool order: standup, patrol, big standup, rush, fly, second patrol, follow. The flyer
        // uses layer 10 with no gravity; the others use layer 9 with gravity 1.
        ctr.enemyPools.Add(Enemy<EnemyNormal>("EnemyStandup", EnemyType.Standup, 9, 1));
        ctr.enemyPools.Add(Enemy<EnemyNormal>("EnemyPatrol", EnemyType.Partrol, 9, 1));
        ctr.enemyPools.Add(Enemy<EnemyNormal>("EnemyBigStandUp", EnemyType.BigStandUp, 9, 1));
        EnemyRush rush = Enemy<EnemyRush>("EnemyRush", EnemyType.RushOut, 9, 1);
        // The rush animation is a hidden child of the rush enemy.
        rush.rushAni = Off(Node(rush.transform, "RushAni"));
        ctr.enemyPools.Add(rush);
        ctr.enemyPools.Add(Enemy<EnemyNormal>("EnemyFly", EnemyType.FlyPartrol, 10, 0));
        ctr.enemyPools.Add(Enemy<EnemyNormal>("EnemyPatrol2", EnemyType.Partrol, 9, 1));
        EnemyFollow follow = Enemy<EnemyFollow>("EnemyFollow", EnemyType.Follow, 9, 1);
        // The follower gets a Target child, two sprites and three wait frames.
        follow.targetPos = Node(follow.transform, "Target").transform;
        follow.jumpSpr = Spr("followJump");
        follow.downSpr = Spr("followDown");
        follow.wait = Sprites("followWait", 3);
        ctr.enemyPools.Add(follow);
        // The can and coin templates are inactive roots named CatCan and GoldCoin, so their copies
        // match Show's pickup filter.
        ctr.catCan = Off(Pickup(null, "CatCan", Vector3.zero));
        ctr.goldCoin = Off(Pickup(null, "GoldCoin", Vector3.zero));

        // A global volume whose profile holds a Bloom.
        var volume = new GameObject("GlobalVolume", typeof(Volume));
        ctr.vol = volume.GetComponent<Volume>();
        ctr.vol.profile.components.Add(new Bloom());
        // These paths were created in BuildView, which is why it must run before this method.
        Transform canvas = view.transform.Find("Canvas");
        ctr.adsWrongPanel = canvas.Find("AdsWrong").gameObject;
        ctr.adsTxt = canvas.Find("AdsWrong/Text").GetComponent<Text>();
        // The casts succeed because the CanMove nodes were created under a RectTransform.
        for (int i = 0; i < 3; i++) ctr.canMoveObj.Add((RectTransform)canvas.Find("CanMove" + i));
    }

    private static GameObject Rope(string name)
    {
        // Ropes are tagged Line on layer 2 and stay inactive as templates.
        var go = new GameObject(name, typeof(SpriteRenderer), typeof(EdgeCollider2D), typeof(Line)) { tag = "Line", layer = 2 };
        return Off(go);
    }

    /// <summary>Walkers and flyers start walking; standing ones and the follower start idle.</summary>
    private static T Enemy<T>(string name, EnemyType type, int layer, float gravity) where T : EnemyCtr
    {
        // Every enemy gets an 0.8 by 0.8 box, the given gravity and frozen rotation. Its idle and
        // move sprites are four each, named after the object. Off at the end leaves each enemy an
        // inactive template.
        var go = new GameObject(name, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(AudioSource)) { tag = "Enemy", layer = layer };
        go.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        go.GetComponent<Rigidbody2D>().gravityScale = gravity;
        go.GetComponent<Rigidbody2D>().freezeRotation = true;
        T enemy = go.AddComponent<T>();
        enemy.enemyType = type;
        enemy.state = type == EnemyType.Partrol || type == EnemyType.RushOut || type == EnemyType.FlyPartrol ? EnemyState.fol : EnemyState.idle;
        enemy.idle = Sprites(name + "Idle", 4);
        enemy.moveList = Sprites(name + "Move", 4);
        Off(go);
        return enemy;
    }
}
