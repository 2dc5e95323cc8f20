using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One start of the game through the host, in its own data folder; Start again on the same folder
/// is a later start of the app, with the statics a new process would have.
/// </summary>
public sealed class TestGame : IDisposable
{
    public readonly string Data;
    public readonly List<string> Output = new List<string>();
    public GameHost Host { get; private set; }

    public TestGame(string serverSettingsJson = null)
    {
        Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Data);
        if (serverSettingsJson != null) File.WriteAllText(Path.Combine(Data, "server.json"), serverSettingsJson);
    }

    /// <summary>Starts the app, as a fresh process would.</summary>
    public TestGame Start(int seed = 1)
    {
        Host?.Dispose();
        GameControll.already1stLoad = false;
        GameControll.needRestartStatic = false;
        GameDataBase.gameCount = 0;
        GameDataBase.gameScore5Count = 0;
        Clear(typeof(MsgBoxControl), "_instance");
        Clear(typeof(SingletonBase<TrackEventPlugin>), "_instance");
        Clear(typeof(SingletonBase<SystemToolPlugin>), "_instance");
        Tracking.Instance.recorded.Clear();
        Output.Clear();
        Engine.Output = Output.Add;
        Host = new GameHost(Data, seed: seed);
        return this;
    }

    private static void Clear(Type type, string field) =>
        type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

    public GameControll Ctr => GameControll.Instance;
    public GameView View => GameControll.Instance.view;
    public void Run(params string[] commands) { foreach (string c in commands) Host.Run(c); }
    public bool Printed(string text) => Output.Any(l => l != null && l.Contains(text));
    public GameObject Find(string path) => GameHost.Find(path);

    /// <summary>Start, then the tap that enters the menu.</summary>
    public TestGame StartToMenu(int seed = 1)
    {
        Start(seed);
        Run("wait 0.3", "click GameView/Canvas/StartScreen", "wait 0.1");
        return this;
    }

    /// <summary>Start, menu, then Play: the cat lands on rope 1.</summary>
    public TestGame Play(int seed = 1)
    {
        StartToMenu(seed);
        Run("click GameView/Canvas/MenuView/Play", "wait 2");
        return this;
    }

    public PlayerCtr Cat => Ctr.player;
    public Line Rope(int id) => Ctr.lineGroupCtr.lineDic[id];

    /// <summary>Takes every enemy off the ropes, so a test sees only its own.</summary>
    public void ClearEnemies()
    {
        foreach (EnemyCtr e in Ctr.enemyList) if (e != null) UnityEngine.Object.Destroy(e.gameObject);
        Ctr.enemyList.Clear();
        Run("wait 0.05");
    }

    /// <summary>Places enemy prefab number pool at x on the rope, as GameControll.CauculateAiSpawn would.</summary>
    public EnemyCtr Spawn(int pool, Line rope, float x)
    {
        typeof(GameControll).GetField("spawnAIIndex", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Ctr, pool);
        typeof(GameControll).GetMethod("BuildEnemy", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(Ctr, new object[] { new Vector3(x, rope.transform.position.y + 2, 0), rope });
        return Ctr.enemyList[Ctr.enemyList.Count - 1];
    }

    /// <summary>An enemy right beside the cat: the run ends (Over takes 1.5 s).</summary>
    public void Die()
    {
        ClearEnemies();
        Spawn(0, Cat.currentLine, Cat.transform.position.x + 0.5f);
        Run("wait 2");
    }

    /// <summary>A straight drag down of the given length in pixels, held for the given time.</summary>
    public void DragDown(int pixels = 500, float seconds = 0.5f) => Run($"drag 540 1000 540 {1000 - pixels} {seconds}");

    /// <summary>
    /// A player's climb: a drag at full power aimed at the given x or else, of the spots over the
    /// next rope (on its side, for a half rope), at the nearest one 3 units clear of the enemies on
    /// this rope and the next; then the landing.
    /// </summary>
    public void Climb(float? x = null)
    {
        int id = Cat.currentLineID;
        float from = Cat.transform.position.x;
        Line next = Rope(id + 1);
        int side = next.anotherLine != null ? 0 : Math.Sign(next.transform.position.x);
        float Room(float spot) => Ctr.enemyList.Where(e => e != null && e.currentLine != null && e.currentLine.id >= id && e.currentLine.id <= id + 1)
            .Select(e => Math.Abs(e.transform.position.x - spot)).DefaultIfEmpty(9).Min();
        float[] spots = Enumerable.Range(-4, 9).Select(i => i * 0.9f).Where(spot => side == 0 || Math.Sign(spot) == side).OrderBy(spot => Math.Abs(spot - from)).ToArray();
        float target = x ?? spots.FirstOrDefault(spot => Room(spot) >= 3, spots.OrderByDescending(Room).First());
        Run($"drag 540 1000 {540 + (int)((from - target) * 24)} 500 0.3", "wait 1");
    }

    /// <summary>Ends the test; an exception a script threw on the way (logged, as Unity does) fails it.</summary>
    public void Dispose()
    {
        Host?.Dispose();
        Xunit.Assert.Empty(Engine.Errors);
        Engine.Output = Console.WriteLine;
        try { Directory.Delete(Data, true); } catch (IOException) { }
    }
}
