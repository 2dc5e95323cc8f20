/*
 * Asks a remote service for a newer app build as soon as the object wakes, and queues an update
 * message box when one is offered. The request carries device and version data plus an MD5
 * signature over the key-ordered parameters and a secret, and JsonUtility fills UpdateResult and
 * Content from the reply. The box's answer comes back through MsgCallBack, which either downloads
 * a package through the plugin or opens the link. CheckUpdate shows a forced update again from the
 * stored reply, and InstallAPK hands a package file to the Android installer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

[Serializable]
public class Content
{

    public bool update_flag;
    /// <summary>
    /// 1 requests a forced update, shown as a Confirm box, which uiMessageBox shows without a close
    /// button; any other value allows cancel.
    /// </summary>
    public int force_flag;
    public string title;
    public string button_desc;
    public string ver_desc;
    public string ver_link;
    /// <summary>
    /// "apk" makes a confirmed update download a package; anything else opens ver_link.
    /// </summary>
    public string up_type;

}


[Serializable]
public class UpdateResult
{
    /// <summary>
    /// The code acts on the reply only when this is 1000.
    /// </summary>
    public int status;
    public Content data;

}







public class Updater : SingletonBaseMono<Updater>
{


    /// <summary>
    /// Stays null until a request gets a 200 answer; CheckUpdate reads it.
    /// </summary>
    UpdateResult updateResult;
    void Awake()
    {

        //检查更新
        DontDestroyOnLoad(this);
        // The check runs once per Awake as a coroutine, and DontDestroyOnLoad keeps the object
        // alive across scene loads while it waits.
        StartCoroutine(CheckAPPUpdate());
        

    }


  
    IEnumerator CheckAPPUpdate()
    {
        string version = Application.version;
        string verCode = SystemToolPlugin.Instance.GetVersionCode();
        string channelName = SystemToolPlugin.Instance.GetChannelName();
        string deviceUUID = SystemToolPlugin.Instance.GetDeviceId();
        string mobliePlatform = SystemToolPlugin.Instance.GetMobilePlatform();
        TimeSpan ts= (DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0));
        // Ticks are 100-nanosecond units counted from the Unix epoch in local time, not seconds.
        long time = ts.Ticks;

        // The signature and the query string both rely on this key order, and Add throws if a key
        // repeats.
        SortedDictionary<string, string> sortMap = new SortedDictionary<string, string>();
        sortMap.Add("app_key", GlobalData.AppKey);
        sortMap.Add("app_ts", time.ToString());
        sortMap.Add("channel", channelName);
        sortMap.Add("device_id", deviceUUID);
        sortMap.Add("up", mobliePlatform);
        sortMap.Add("ver_name", version);
        sortMap.Add("ver_code", verCode);

        string sign = GetSign(sortMap, GlobalData.AppSecret);
        // The signature is added after signing, so it is not part of its own input.
        sortMap.Add("app_sign", sign);
        string parameters = GetParams(sortMap);

        using UnityWebRequest request = UnityWebRequest.Get(GlobalData.CheckUpdateUrl + parameters);
        request.SetRequestHeader("Content-Type", "application/json");

        yield return request.SendWebRequest();
        // Failures are only logged, and updateResult keeps its previous value.
        if (request.isHttpError || request.isNetworkError)
        {
            Debug.Log(request.error);
        }

        else
        {
            if (request.responseCode == 200)
            {

                Debug.Log(request.downloadHandler.text);

                updateResult = JsonUtility.FromJson<UpdateResult>(request.downloadHandler.text);
                if (updateResult.status == 1000)
                {
                    if (updateResult.data.update_flag)
                    {

                        enumMsgBoxType msgType = updateResult.data.force_flag == 1 ? enumMsgBoxType.enumMsgBox_Confirm : enumMsgBoxType.enumMsgBox_AcceptCancel;


                        // Content goes along as user data, so MsgCallBack receives it when the box
                        // is answered.
                        MsgBoxControl.Instance.Push(msgType, updateResult.data.ver_desc, MsgCallBack, updateResult.data, 0f, updateResult.data.title, updateResult.data.button_desc);

                    }

                }

            }

        }

    }

    /// <summary>
    ///  是否更新版本
    /// </summary>
    public bool CheckUpdate()
    {
        // Returns true, and queues the box again, only for a stored reply that asks for an update
        // with force_flag 1; before a reply arrives, or for an optional update, it shows nothing
        // and returns false.
        if (updateResult != null && updateResult.status == 1000 )
        {
        

            if (updateResult.data.update_flag&& updateResult.data.force_flag == 1)
            {
                enumMsgBoxType msgType = updateResult.data.force_flag == 1 ? enumMsgBoxType.enumMsgBox_Confirm : enumMsgBoxType.enumMsgBox_AcceptCancel;

                MsgBoxControl.Instance.Push(msgType, updateResult.data.ver_desc, MsgCallBack, updateResult.data, 0f, updateResult.data.title, updateResult.data.button_desc);

                return true;
            }
            else
            {
                return false;
            }
            
        }
        else
        {
            return false;
        }

    }

    /// <summary>
    ///  消息框点击回调
    /// </summary>
    void MsgCallBack(bool bConfirmed, object userData)
    {
        // userData is the Content pushed with the box.
        Content content = (Content)userData;

        // Cancel does nothing.
        if (bConfirmed)
        {
           if (content.up_type == "apk")
            {
                // The download goes to the app's persistent data folder.
                SystemToolPlugin.Instance.downLoadApk(Application.persistentDataPath, content.ver_link);
            }
            else
            {

                //访问URL
                Application.OpenURL(content.ver_link);
            
            }


        }
      
    }

    private string GetSign(SortedDictionary<string, string> map, string secret)
    {

        // Joins key and value of each pair in key order, then appends the secret and hashes the
        // result; pairs a=1 and b=2 with secret s hash "a1b2s".
        StringBuilder toSign = new StringBuilder();
        foreach (var i in map)
        {
            toSign.Append(i.Key);
            toSign.Append(i.Value);
        }

        toSign.Append(secret);

        return MD5Helper.CalcMD5(toSign.ToString());
    }


    private String GetParams(SortedDictionary<string, string> map)
    {
        // Joins pairs as key=value with & between them, values as they are, so a=1 and b=2 give
        // "a=1&b=2".
        StringBuilder urlStr = new StringBuilder();

        foreach (var i in map)
        {
            if (urlStr.Length > 0)
            {
                urlStr.Append("&");
            }
            urlStr.Append(i.Key);
            urlStr.Append("=");
            urlStr.Append(i.Value);
        }
        Debug.Log(urlStr.ToString());
        return urlStr.ToString();
    }


    /// <summary>
    /// 安装APK
    /// </summary>
    /// <param name="path"></param>
    public void InstallAPK(string path)
    {
        try
        {

            // FileProvider turns the file path into a content URI that the installer may read.
            AndroidJavaClass fileProviderClass = new AndroidJavaClass("android.support.v4.content.FileProvider");

            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");

            string ACTION_VIEW = intentClass.GetStatic<string>("ACTION_VIEW");

            int FLAG_ACTIVITY_NEW_TASK = intentClass.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK");
            int FLAG_GRANT_READ_URI_PERMISSION = intentClass.GetStatic<int>("FLAG_GRANT_READ_URI_PERMISSION");

            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", ACTION_VIEW);

            AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaObject javaFile = new AndroidJavaObject("java.io.File", path);
            AndroidJavaObject uri = fileProviderClass.CallStatic<AndroidJavaObject>("getUriForFile", currentActivity, "cn.valdavia.cybercat.fileprovider", javaFile);

            // setFlags replaces any existing flags, then the read grant is added so the receiving
            // activity can open the URI.
            intentObject.Call<AndroidJavaObject>("setFlags", FLAG_ACTIVITY_NEW_TASK);
            intentObject.Call<AndroidJavaObject>("addFlags", FLAG_GRANT_READ_URI_PERMISSION);

            // The MIME type marks the data as an Android package for the installer.
            intentObject.Call<AndroidJavaObject>("setDataAndType", uri, "application/vnd.android.package-archive");

           
            currentActivity.Call("startActivity", intentObject);


        }
        catch (Exception e)
        {
            // Any exception raised from the Java calls is caught and only logged.
            Debug.LogError(e.Message);

        }
    }

}
