/*
 * Reports analytics events to the Tracking singleton and to a trackEvent method on the Unity
 * activity, which Init fetches once.
 */
using UnityEngine;

public class TrackEventPlugin : SingletonBase<TrackEventPlugin>
{
    AndroidJavaObject m_unityActivity;

    public override void Init()
    {
        AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        if (jcUnityPlayer != null)
        {
            // Cached once; TrackEvent skips the Java call while this is null.
            m_unityActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }
    }

    /// <summary>
    /// 通用事件统计接口（点击事件，页面进入退出，页面功能等等）
    /// </summary>
    /// <param name="eventName">事件名字</param>
    /// <param name="key">关联key</param>
    /// <param name="value">关联vaule</param>
    public void TrackEvent(string eventName, string key = "", string value = "")
    {
        // Tracking gets the event name first, even when no activity is cached; key and value
        // default to empty strings.
        Tracking.Instance.setEvent(eventName);
        if (m_unityActivity != null)
        {
            m_unityActivity.Call("trackEvent", eventName, key, value);
        }
    }
}
