using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.AndroidDevice;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part: sets up the engine stand-in, starts the server stand-in and points the game
/// at it, loads the scene, and steps frames only when a command asks.
/// </summary>
public class GameHost : IDisposable
{
    /// <summary>
    /// Printed as written by the help command; drag coordinates use the same pixel space as
    /// Screen.width and Screen.height set in the constructor.
    /// </summary>
    public const string Help = @"commands:
  wait SECONDS                  run the game that long (60 frames a second)
  click PATH                    tap the button at that hierarchy path
  toggle PATH on|off            set the toggle at that path
  type PATH TEXT                type into the input field at that path
  drag X1 Y1 X2 Y2 [SECONDS]    press, move, hold and release, in screen pixels (y up)
  key escape                    press the back key
  background | foreground       the app leaves or regains the screen
  show                          the screen as text: the world in view (ropes, enemies, pickups, hazard), the UI
  prefs                         the saved PlayerPrefs
  help | quit";

    /// <summary>
    /// Created by the constructor and disposed together with the host.
    /// </summary>
    public GameServer Server { get; }

    public GameHost(string dataFolder, int width = 1080, int height = 1920, int? seed = null)
    {
        // The engine is reset before any setting below, so each host configures a fresh engine.
        Engine.Reset();
        // The folder is made absolute once, so the prefs, server and rank files combined from it
        // below are absolute paths.
        string data = Path.GetFullPath(dataFolder);
        Directory.CreateDirectory(data);
        Application.persistentDataPath = data;
        // Prefs live in prefs.json inside the data folder, so runs that share a --data folder see
        // the same saved values.
        PlayerPrefs.UseFile(Path.Combine(data, "prefs.json"));
        Screen.width = width;
        Screen.height = height;
        // Without a seed, the random state is left untouched.
        if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
        Application.version = Device.VersionName;
        // Server settings come from server.json and rank data from rank.json, both inside the data
        // folder.
        Server = new GameServer(GlobalData.AppSecret, GameServer.LoadSettings(Path.Combine(data, "server.json")), Path.Combine(data, "rank.json"));
        foreach (FieldInfo f in typeof(GlobalData).GetFields(BindingFlags.Public | BindingFlags.Static))
            if (f.GetValue(null) is string url && url.StartsWith("http"))
                f.SetValue(null, Regex.Replace(url, "^https?://[^/]+", Server.BaseUrl));
        // The pointer starts at the screen centre, unpressed, so the first frames see no touch.
        Input.SetMouse(new Vector2(width / 2f, height / 2f), false);
        // Registering Scene.Build makes this first load, and any later one, rebuild the objects in
        // code.
        Engine.SceneBuilder = Scene.Build;
        Engine.LoadScene();
    }

    /// <summary>
    /// Program's read loop checks this before each line.
    /// </summary>
    public bool Quit => Engine.QuitRequested;

    /// <summary>Steps the frames, stopping early when the game quits.</summary>
    public void Frames(int count)
    {
        // The flag is checked before every step, so once a step raises a quit, no further steps
        // run.
        for (int i = 0; i < count && !Engine.QuitRequested; i++) Engine.Step();
    }

    /// <summary>
    /// The game runs at 60 frames a second, and the count is rounded. 0.5 seconds gives 30 frames,
    /// and a zero or negative time gives none.
    /// </summary>
    public void Wait(float seconds) => Frames((int)Math.Round(seconds * 60));

    /// <summary>
    /// When no output handler is set, lines are dropped.
    /// </summary>
    private static void Say(string line) => Engine.Output?.Invoke(line);

    /// <summary>Finds an object by its hierarchy path from a root, inactive ones included.</summary>
    public static GameObject Find(string path)
    {
        // The first segment names a root object, and the rest is resolved with Transform.Find
        // under it. If several roots share that name, each is tried in turn and the first that
        // resolves wins. The method returns null when none does.
        int slash = path.IndexOf('/');
        string rootName = slash < 0 ? path : path.Substring(0, slash);
        foreach (GameObject root in Engine.Roots)
        {
            if (root.name != rootName) continue;
            if (slash < 0) return root;
            Transform t = root.transform.Find(path.Substring(slash + 1));
            if (t != null) return t.gameObject;
        }
        return null;
    }

    /// <summary>
    /// Builds the path from the root down, for example GameView/Canvas/MenuView/Play, which Find
    /// accepts back.
    /// </summary>
    public static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    /// <summary>
    /// Returns the control only if it exists, is active in the hierarchy, is enabled and is
    /// interactable. Otherwise it reports the first failing reason, checked in that order, and
    /// returns null.
    /// </summary>
    private static T Control<T>(string path) where T : Selectable
    {
        GameObject go = Find(path);
        T control = go == null ? null : go.GetComponent<T>();
        if (control == null) Say($"no {typeof(T).Name.ToLowerInvariant()} at {path}");
        else if (!go.activeInHierarchy || !control.enabled) Say($"{path} is not on screen");
        else if (!control.interactable) Say($"{path} is not interactable");
        else return control;
        return null;
    }

    /// <summary>Runs one typed command; what it shows goes to the engine's output.</summary>
    public void Run(string line)
    {
        // Runs of spaces collapse because empty entries are removed, and only spaces separate
        // words.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // Minimum word counts, command included. Commands not in this table need no arguments, and
        // extra words are ignored.
        var need = new System.Collections.Generic.Dictionary<string, int> { ["wait"] = 2, ["click"] = 2, ["toggle"] = 3, ["type"] = 2, ["drag"] = 5, ["key"] = 2 };
        var numbers = new System.Collections.Generic.List<float>();
        // Every argument is parsed as an invariant-culture float, with NaN for non-numbers, so
        // numbers[i] always lines up with words[i + 1].
        foreach (string w in words.Skip(1))
            numbers.Add(float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN);
        // Only wait and drag require all their arguments to be numbers, so "wait 1 x" is rejected
        // while "click a/b" passes.
        bool numeric = words[0] != "wait" && words[0] != "drag" || numbers.All(n => !float.IsNaN(n));
        // && binds tighter than ||, so this means: a known command with too few words, or a
        // numeric check that failed.
        if (need.TryGetValue(words[0], out int count) && words.Length < count || !numeric)
        {
            Say("bad arguments; type help");
            return;
        }
        // Counts from 1, so F(1) is the number in words[1].
        float F(int i) => numbers[i - 1];
        try
        {
            switch (words[0])
            {
                case "wait": Wait(F(1)); break;
                case "click":
                    // When Control refuses, nothing is invoked, but one frame is still stepped, as
                    // with toggle and type.
                    Control<Button>(words[1])?.onClick.Invoke();
                    Frames(1);
                    break;
                case "toggle":
                    Toggle toggle = Control<Toggle>(words[1]);
                    // Any word other than "on" turns the toggle off.
                    if (toggle != null) toggle.isOn = words[2] == "on";
                    Frames(1);
                    break;
                case "type":
                    InputField field = Control<InputField>(words[1]);
                    // The typed text is the remaining words joined by single spaces, so repeated
                    // spaces in the input are lost.
                    if (field != null) field.text = string.Join(" ", words.Skip(2));
                    Frames(1);
                    break;
                // Without a fifth argument, the drag lasts half a second.
                case "drag": Drag(new Vector2(F(1), F(2)), new Vector2(F(3), F(4)), words.Length > 5 ? F(5) : 0.5f); break;
                case "key":
                    if (words[1] != "escape") { Say("only: key escape"); break; }
                    Input.PressKey(KeyCode.Escape);
                    Frames(1);
                    break;
                case "background":
                    // Going to the background sends pause(true) and then focus(false) to the
                    // scripts; coming back sends the reverse values in the same order.
                    Engine.BroadcastMessage("OnApplicationPause", true);
                    Engine.BroadcastMessage("OnApplicationFocus", false);
                    Frames(1);
                    break;
                case "foreground":
                    Engine.BroadcastMessage("OnApplicationPause", false);
                    Engine.BroadcastMessage("OnApplicationFocus", true);
                    Frames(1);
                    break;
                case "show": Say(Show()); break;
                case "prefs":
                    // Keys are sorted ordinally so the listing does not depend on culture.
                    foreach (var pair in PlayerPrefs.All().OrderBy(p => p.Key, StringComparer.Ordinal)) Say($"{pair.Key} = {pair.Value}");
                    break;
                case "help": Say(Help); break;
                case "quit": Application.Quit(); break;
                default: Say("unknown command; type help"); break;
            }
        }
        catch (Exception e)
        {
            // A script's exception in a tap is logged and the game goes on, as in Unity.
            Engine.Errors.Add(e);
            // The exception is recorded in Engine.Errors and printed with its stack. Steps after
            // the throw, such as the frame a tap would step, do not run.
            Say(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }
    }

    /// <summary>Press at from, move to to within a quarter second, hold there, release when the time is up.</summary>
    public void Drag(Vector2 from, Vector2 to, float seconds)
    {
        // At least 2 frames, and the move takes at most 15 of them. For 0.5 seconds there are 30
        // frames: the press frame, then 29 move frames with t = i/15, which reach the target at i
        // = 15 and hold there for 14 more, then the release frame, making 31 steps in all. For 0
        // seconds there are 2 frames, and the single move frame lands on the target.
        int frames = Math.Max(2, (int)Math.Round(seconds * 60));
        int moveFrames = Math.Min(frames - 1, 15);
        Input.SetMouse(from, true);
        Frames(1);
        for (int i = 1; i < frames; i++)
        {
            Input.SetMouse(Vector2.Lerp(from, to, Math.Min(1f, (float)i / moveFrames)), true);
            Frames(1);
        }
        // The release happens at the target point, not at the last interpolated one.
        Input.SetMouse(to, false);
        Frames(1);
    }

    /// <summary>
    /// When a controller exists, the text begins with score and data figures, the cat's position
    /// and the world in view. Then come, for each active root, its non-empty visible texts (line
    /// breaks shown as " / ") and its visible buttons.
    /// </summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        // Before the controller exists, this is null and only the UI part is listed.
        GameControll ctr = GameControll.Instance;
        if (ctr != null)
        {
            GameDataBase d = ctr.data;
            Vector3 cat = ctr.player.transform.position;
            sb.AppendLine($"state {ctr.gameState}  score {d.currentScore}  best {d.bestScore}  coins {d.PlayerHaveGoldCoin}  run coins {d.GoldCoin}  cans {d.catCanNum}  revive cards {d.playerReviveCard}");
            sb.AppendLine($"cat at ({cat.x:F2}, {cat.y:F2}) on rope {ctr.player.currentLineID}, {ctr.player.state}");
            ShowWorld(sb, ctr);
        }
        foreach (GameObject root in Engine.Roots)
        {
            if (!root.activeInHierarchy) continue;
            foreach (Text t in root.GetComponentsInChildren<Text>())
                if (t.gameObject.activeInHierarchy && t.enabled && t.text != "") sb.AppendLine($"text {PathOf(t.transform)}: {t.text.Replace("\n", " / ")}");
            foreach (Button b in root.GetComponentsInChildren<Button>())
                if (b.gameObject.activeInHierarchy && b.enabled) sb.AppendLine($"button {PathOf(b.transform)}{(b.interactable ? "" : " (not interactable)")}");
        }
        return sb.ToString().TrimEnd();
    }

    /// <summary>What the camera sees of the world: ropes, enemies, pickups and the bottom hazard.</summary>
    private static void ShowWorld(StringBuilder sb, GameControll ctr)
    {
        // The view rectangle comes from the viewport corners (0,0) and (1,1), and InView includes
        // its edges.
        Camera cam = Camera.main;
        Vector3 lo = cam.ViewportToWorldPoint(Vector3.zero), hi = cam.ViewportToWorldPoint(Vector3.one);
        bool InView(Vector3 p) => p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y;
        // Only active objects under active roots are gathered, so inactive prefab templates never
        // appear.
        var objects = Engine.Roots.Where(r => r.activeInHierarchy).SelectMany(r => r.GetComponentsInChildren<Transform>()).Where(t => t.gameObject.activeInHierarchy).ToList();
        foreach (Line line in objects.Select(t => t.GetComponent<Line>()).Where(l => l != null))
        {
            Vector3 p = line.transform.position;
            // A rope's horizontal extent comes from its collider's first and last points, scaled
            // by lossyScale.x and offset by its x. Min and max are taken because the scale may be
            // negative. A rope is listed when its y lies in view and that extent overlaps the view
            // horizontally.
            Vector2[] ends = line.GetComponent<EdgeCollider2D>().points;
            float a = p.x + ends[0].x * line.transform.lossyScale.x, b = p.x + ends[ends.Length - 1].x * line.transform.lossyScale.x;
            if (p.y >= lo.y && p.y <= hi.y && Math.Max(a, b) >= lo.x && Math.Min(a, b) <= hi.x)
                sb.AppendLine($"rope {line.id} x {Math.Min(a, b):F2}..{Math.Max(a, b):F2} y {p.y:F2}");
        }
        foreach (EnemyCtr enemy in objects.Select(t => t.GetComponent<EnemyCtr>()).Where(e => e != null && InView(e.transform.position)))
            sb.AppendLine($"enemy {enemy.enemyType} at ({enemy.transform.position.x:F2}, {enemy.transform.position.y:F2})");
        // Pickups are picked by name and must carry a Collider2D. The start coin and start can
        // also match, because their names contain GoldCoin and CatCan.
        foreach (Transform t in objects.Where(t => (t.name.Contains("CatCan") || t.name.Contains("GoldCoin") || t.name == "ReviveCard") && t.GetComponent<Collider2D>() != null && InView(t.position)))
            sb.AppendLine($"pickup {t.name.Replace("(Clone)", "")} at ({t.position.x:F2}, {t.position.y:F2})");
        // The hazard is listed only while its height lies within the view.
        Vector3 hazard = ctr.bottomKill.transform.position;
        if (hazard.y >= lo.y && hazard.y <= hi.y) sb.AppendLine($"hazard y {hazard.y:F2}");
    }

    /// <summary>
    /// Only the server is disposed here.
    /// </summary>
    public void Dispose() => Server.Dispose();
}
