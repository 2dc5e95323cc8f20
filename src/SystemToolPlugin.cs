/*
 * Wraps static calls on the Java plugin classes SystemTool and ChannelUtils, each loaded once in
 * Init, which the SingletonBase constructor runs. Each getter calls Java when its class loaded and
 * otherwise returns a fixed fallback. The void calls do nothing without the class.
 */
using UnityEngine;

public class SystemToolPlugin : SingletonBase<SystemToolPlugin>
{

	// android's SystemTool class
	AndroidJavaClass m_systemTool;
	AndroidJavaClass m_channelUtils;

	public override void Init()
	{
		// 获取SystemTool类实例
		// A Java class missing from the build throws rather than giving null; it is left null so
		// the fallbacks below apply.
		try { m_systemTool = new AndroidJavaClass("cn.valdavia.unityplugin.SystemTool"); }
		catch (AndroidJavaException) { m_systemTool = null; }
		if (m_systemTool == null)
		{
			Debug.Log("can't create instance of cn.valdavia.unityplugin.SystemTool");
		}
        else
        {
			Debug.Log("SystemTool create success");
		}

		try { m_channelUtils = new AndroidJavaClass("cn.valdavia.unityplugin.ChannelUtils"); }
		catch (AndroidJavaException) { m_channelUtils = null; }
		if (m_channelUtils == null)
		{
			Debug.Log("can't create instance of cn.valdavia.unityplugin.ChannelUtils");
		}
		else
		{
			Debug.Log("ChannelUtils create success");
		}
	}

	/// <summary>
	/// Without the plugin this reports "1.0.0".
	/// </summary>
	public string GetVersionName() {
		if (m_systemTool != null)
		{
			return m_systemTool.CallStatic<string>("getVersionName");
		}
		return "1.0.0";

	}

	/// <summary>
	/// The version code comes back as a string, "1" without the plugin.
	/// </summary>
	public string GetVersionCode() {
		if (m_systemTool != null)
		{
			return m_systemTool.CallStatic<string>("getVersionCode");
		}
		return "1";
	}

	/// <summary>
	/// Gives an empty device id when SystemTool is absent.
	/// </summary>
	public string GetDeviceId()
	{
		if (m_systemTool != null)
		{
			return m_systemTool.CallStatic<string>("getDeviceID");
		}
		return "";
	}

	public string GetMobilePlatform()
    {
		return "ANDROID";
    }

	/// <summary>
	/// Falls back to "Android" when ChannelUtils didn't load.
	/// </summary>
	public string GetChannelName()
	{
		if (m_channelUtils != null)
		{
			return m_channelUtils.CallStatic<string>("GetChannel");
		}
		return "Android";
	}

	/// <summary>
	/// Without the plugin the URL isn't opened and nothing reports it.
	/// </summary>
	public void OpenUrl(string url)
	{
		if (m_systemTool != null)
		{
			m_systemTool.CallStatic("JumpWebURL", url);
		}
	}

	public void SaveTTAppID(string appid)
	{
		if (m_systemTool != null)
		{
			m_systemTool.CallStatic("SaveAppID", appid);
		}
	}

	/// <summary>
	/// The arguments go in this order to the Java method, whose parameter types must match two
	/// strings for the path and URL, two strings for the title and description, and a boolean.
	/// </summary>
	public void ShowUpdataDialog(string path, string url, string title, string desc, bool force)
	{
		if (m_systemTool != null)
		{
			m_systemTool.CallStatic("showUpdataDialog", path, url, title, desc, force);
		}
	}
	public void downLoadApk(string path, string url)
    {
		if (m_systemTool != null)
		{
			m_systemTool.CallStatic("downLoadApk", path, url);
		}
	}
}
