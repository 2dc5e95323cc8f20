/*
 * Captures the screen and opens the Android share chooser with the picture, as a MonoBehaviour
 * singleton kept across scenes. ShareBtnPress hides the button and starts the coroutine, guarded
 * by isProcessing so only one share runs at a time. The coroutine reads the pixels at the end of
 * the frame, shows the button again and turns the PNG into an Android Bitmap. It inserts the
 * Bitmap into MediaStore and sends an ACTION_SEND intent with the returned URI. It then waits for
 * the app to regain focus, tracked by OnApplicationFocus, before freeing the texture and clearing
 * the flag.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;


public class SharePlugin : SingletonBaseMono<SharePlugin> {

    bool isProcessing = false;
    bool isFocus = false;

    void Awake()
    {
        // Keeps the object alive across scene loads, so a running share coroutine and focus
        // tracking aren't cut off.
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// StartCoroutine runs the coroutine up to its first yield at once, so isProcessing is already
    /// true when this returns and a second press in the same frame is ignored.
    /// </summary>
    public void ShareBtnPress(GameObject sharebtn)
    {
        if (!isProcessing)
        {
            // Hidden before the capture so the button doesn't show in the screenshot.
            sharebtn.SetActive(false);
            StartCoroutine(TakeScreenshotAndroid(sharebtn));
        }

    }

    IEnumerator TakeScreenshotAndroid(GameObject sharebtn)
    {
        isProcessing = true;
        // wait for graphics to render
        yield return new WaitForEndOfFrame();

        // create a texture to pass to encoding
        int width = Screen.width;
        int height = Screen.height;
        // RGB24 without mipmaps: the capture has no alpha channel.
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

        // put buffer into texture
        tex.ReadPixels(new Rect(0f, 0f, width, height), 0, 0);
        tex.Apply();
        sharebtn.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        //create new image, and save texture into image
        byte[] img = new AndroidJavaObject("android.util.Base64").CallStatic<byte[]>("decode", Convert.ToBase64String(tex.EncodeToPNG()), 0);
        AndroidJavaObject bmpObj = new AndroidJavaObject("android.graphics.BitmapFactory").CallStatic<AndroidJavaObject>("decodeByteArray", img, 0, img.Length);

        //save screenshot
        AndroidJavaClass bmpClass = new AndroidJavaClass("android.graphics.Bitmap$CompressFormat");
        AndroidJavaObject txtrBmp = bmpClass.GetStatic<AndroidJavaObject>("JPEG");
        bmpObj.Call<bool>("compress", txtrBmp, 100, new AndroidJavaObject("java.io.ByteArrayOutputStream"));

        //same image to Media.Images
        AndroidJavaClass avjc_MediaStore_Images_Media = new AndroidJavaClass("android.provider.MediaStore$Images$Media");
        // insertImage takes the texture's name as the title and an empty description, and returns
        // the new image's content URI as a string.
        string path = avjc_MediaStore_Images_Media.CallStatic<string>("insertImage", currentActivity.Call<AndroidJavaObject>("getContentResolver"), bmpObj, tex.name, "");

        // A picture the gallery refused (no storage permission) gives null: nothing is shared,
        // and the next press can try again.
        if (path == null)
        {
            Destroy(tex);
            isProcessing = false;
            yield break;
        }

        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", path);

        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", "android.intent.action.SEND");
        intentObject.Call<AndroidJavaObject>("setType", "image/*");
        intentObject.Call<AndroidJavaObject>("putExtra", "android.intent.extra.STREAM", uriObject);
        intentObject.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", "");
        AndroidJavaObject jChooser = intentObject.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share to");
        currentActivity.Call("startActivity", jChooser);

        // A one-second pause lets the chooser take focus first; otherwise isFocus may still be
        // true from before and the texture would be freed at once.
        yield return new WaitForSeconds(1f);
        yield return new WaitUntil(() => isFocus == true);
        Destroy(tex);
        isProcessing = false;
    }

    /// <summary>
    /// The activity is looked up again on every read.
    /// </summary>
    private static AndroidJavaObject currentActivity
    {
        get
        {
            AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            return UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }
    }

    private void OnApplicationFocus(bool focus)
    {
        isFocus = focus;
    }
}
