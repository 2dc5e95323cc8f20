// Stand-in for the Android device and its Java classes that the scripts reach through the bridge:
// the game's own SystemTool and ChannelUtils plug-ins, Unity's activity, and the Android classes
// the share and install code walks through. What the device would show or do is printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine.AndroidDevice
{
    /// <summary>The device's settings, set by the host.</summary>
    public static class Device
    {
        public static string VersionName = "1.0.0";
        public static string VersionCode = "1";
        public static string Channel = "official";
        internal static string DataFolder => Application.persistentDataPath;
        internal static void Print(string line) => Engine.Print("device: " + line);
    }

    public class SystemTool
    {
        public static string getVersionName() => Device.VersionName;
        public static string getVersionCode() => Device.VersionCode;
        /// <summary>Made once and kept in the data folder, as the device keeps its id.</summary>
        public static string getDeviceID()
        {
            string file = Path.Combine(Device.DataFolder, "device_id");
            if (File.Exists(file)) return File.ReadAllText(file).Trim();
            Directory.CreateDirectory(Device.DataFolder);
            string id = Guid.NewGuid().ToString("N");
            File.WriteAllText(file, id);
            return id;
        }
        /// <summary>The device's browser opens the page: it is fetched and its text printed.</summary>
        public static void JumpWebURL(string url)
        {
            Device.Print("open web page " + url);
            try
            {
                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                Engine.Print(client.GetStringAsync(url).GetAwaiter().GetResult());
            }
            catch (Exception e) { Device.Print("page failed to load: " + e.Message); }
        }
        public static void downLoadApk(string path, string url) => Device.Print($"download apk {url} into {path}");
        public static void showUpdataDialog(string path, string url, string title, string desc, bool force) =>
            Device.Print($"update dialog \"{title}\": {desc} ({url}, force {force})");
        public static void SaveAppID(string appid) => Device.Print("save app id " + appid);
    }

    public class ChannelUtils
    {
        public static string GetChannel() => Device.Channel;
    }

    public class UnityPlayer
    {
        public static readonly Activity currentActivity = new Activity();
    }

    public class ContentResolver { }

    public class Activity
    {
        public void trackEvent(string eventName, string key, string value) => Device.Print($"trackEvent {eventName} {key} {value}".TrimEnd());
        public ContentResolver getContentResolver() => new ContentResolver();
        public void startActivity(Intent intent) => Device.Print("start activity " + intent);
    }

    public class Base64
    {
        /// <summary>
        /// flags is ignored and standard Base64 is decoded, whereas Android honours flags such as
        /// URL_SAFE.
        /// </summary>
        public static byte[] decode(string str, int flags) => Convert.FromBase64String(str);
    }

    public class Bitmap
    {
        internal readonly byte[] data;
        internal Bitmap(byte[] data) { this.data = data; }
        /// <summary>
        /// format and quality are ignored and the bytes are copied unchanged, whereas Android
        /// re-encodes the bitmap in the given format and quality.
        /// </summary>
        public bool compress(CompressFormat format, int quality, ByteArrayOutputStream stream)
        {
            stream.buffer.Write(data, 0, data.Length);
            return true;
        }
    }

    public class CompressFormat
    {
        public static readonly CompressFormat JPEG = new CompressFormat("JPEG");
        private readonly string name;
        private CompressFormat(string name) { this.name = name; }
        public override string ToString() => name;
    }

    public class BitmapFactory
    {
        /// <summary>
        /// Nothing is decoded here, so any bytes give a bitmap, whereas Android returns null for
        /// data it can't decode.
        /// </summary>
        public static Bitmap decodeByteArray(byte[] data, int offset, int length)
        {
            byte[] copy = new byte[length];
            Array.Copy(data, offset, copy, 0, length);
            return new Bitmap(copy);
        }
    }

    public class ByteArrayOutputStream
    {
        internal readonly MemoryStream buffer = new MemoryStream();
    }

    public class MediaStoreImagesMedia
    {
        /// <summary>
        /// Saves the picture in the gallery folder of the data folder and returns its content URI;
        /// as on the device, a picture that can't be stored gives null.
        /// </summary>
        public static string insertImage(ContentResolver resolver, Bitmap bitmap, string title, string description)
        {
            // title and description are ignored and the raw bitmap bytes are written, whereas
            // Android stores them with the picture.
            string gallery = Path.Combine(Device.DataFolder, "gallery");
            try
            {
                Directory.CreateDirectory(gallery);
                int n = Directory.GetFiles(gallery).Length + 1;
                string file = Path.Combine(gallery, $"image{n}.png");
                File.WriteAllBytes(file, bitmap.data);
                Device.Print("saved picture " + file);
                return "content://media/external/images/media/" + n;
            }
            catch (IOException e)
            {
                Device.Print("failed to insert image: " + e.Message);
                return null;
            }
        }
    }

    public class Uri
    {
        private readonly string text;
        internal Uri(string text) { this.text = text; }
        public static Uri parse(string uriString) => new Uri(uriString ?? throw new AndroidJavaException("java.lang.NullPointerException: uriString"));
        public override string ToString() => text;
    }

    public class JavaFile
    {
        internal readonly string path;
        public JavaFile(string path) { this.path = path; }
    }

    public class FileProvider
    {
        /// <summary>
        /// Any path is accepted and only its file name is kept, whereas Android maps the file
        /// through the provider's configured roots and throws IllegalArgumentException for a file
        /// outside them.
        /// </summary>
        public static Uri getUriForFile(Activity context, string authority, JavaFile file) =>
            new Uri($"content://{authority}/{Path.GetFileName(file.path)}");
    }

    public class Intent
    {
        public static readonly string ACTION_VIEW = "android.intent.action.VIEW";
        public static readonly int FLAG_ACTIVITY_NEW_TASK = 0x10000000;
        public static readonly int FLAG_GRANT_READ_URI_PERMISSION = 0x00000001;
        private string action, type;
        private Uri data;
        private int flags;
        private readonly List<KeyValuePair<string, object>> extras = new List<KeyValuePair<string, object>>();

        public Intent() { }
        public Intent(string action) { this.action = action; }
        public Intent setAction(string a) { action = a; return this; }
        public Intent setType(string t) { type = t; return this; }
        public Intent setFlags(int f) { flags = f; return this; }
        public Intent addFlags(int f) { flags |= f; return this; }
        public Intent setDataAndType(Uri uri, string t) { data = uri; type = t; return this; }
        /// <summary>
        /// Every call appends, so a repeated key is kept twice, whereas Android replaces the
        /// earlier value.
        /// </summary>
        public Intent putExtra(string key, object value) { extras.Add(new KeyValuePair<string, object>(key, value)); return this; }
        public static Intent createChooser(Intent target, string title) =>
            new Intent("android.intent.action.CHOOSER").putExtra("android.intent.extra.INTENT", target).putExtra("android.intent.extra.TITLE", title);

        public override string ToString()
        {
            var sb = new StringBuilder("{action=" + action);
            if (type != null) sb.Append(" type=" + type);
            if (data != null) sb.Append(" data=" + data);
            if (flags != 0) sb.Append(" flags=0x" + flags.ToString("x"));
            foreach (var e in extras) sb.Append($" {e.Key}={e.Value}");
            return sb.Append('}').ToString();
        }
    }
}
