// Stand-in for the analytics SDK that Unity compiles into the game: init, register, login and
// events are recorded and printed; the device id is the device's own.
using System.Collections.Generic;
using UnityEngine;

public class Tracking
{
    public static readonly Tracking Instance = new Tracking();
    /// <summary>Every call, as "name arguments", in order.</summary>
    public readonly List<string> recorded = new List<string>();

    private void Record(string line)
    {
        recorded.Add(line);
        Debug.Log("tracking: " + line);
    }

    public void init(string appKey, string channel) => Record($"init {appKey} {channel}");
    public string getDeviceId() => new AndroidJavaClass("cn.valdavia.unityplugin.SystemTool").CallStatic<string>("getDeviceID");
    public void register(string account) => Record("register " + account);
    public void login(string account) => Record("login " + account);
    public void setEvent(string eventName) => Record("event " + eventName);
}
