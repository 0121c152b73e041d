// Stands in for the rest of the Android platform the app calls (Mono.Android's Java.Lang/Java.IO
// bindings, graphics, media, network, telephony, web view, log), the Android Support v4 library
// and Google Play services Ads. The device prints what a phone would show or play.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;

namespace Java.Lang
{
    public class Object
    {
        readonly object value;

        public Object()
        {
        }

        Object(object value)
        {
            this.value = value;
        }

        internal static Object Wrap(object value)
        {
            return value == null ? null : new Object(value);
        }

        public static implicit operator Object(string value) => Wrap(value);
        public static implicit operator Object(int value) => Wrap(value);
        public static explicit operator string(Object value) => value?.ToString();
        public static explicit operator int(Object value) => (int)value.value;

        public override string ToString()
        {
            return value != null ? value.ToString() : GetType().FullName + "@" + GetHashCode().ToString("x");
        }
    }

    public sealed class Class : Object
    {
        internal readonly Type Type;

        internal Class(Type type)
        {
            Type = type;
        }
    }

    public class Runtime : Object
    {
        public static Runtime GetRuntime()
        {
            return new Runtime();
        }

        // Runs the real program with each array element as one argument, as Android does.
        public Process Exec(string[] cmdarray)
        {
            var args = string.Join(" ", cmdarray.Skip(1).Select(a => "\"" + a.Replace("\"", "\\\"") + "\""));
            var info = new ProcessStartInfo(cmdarray[0], args) { UseShellExecute = false, RedirectStandardOutput = true };
            return new Process(System.Diagnostics.Process.Start(info));
        }
    }

    public class Process : Object
    {
        readonly System.Diagnostics.Process process;

        internal Process(System.Diagnostics.Process process)
        {
            this.process = process;
        }

        public Stream InputStream => process.StandardOutput.BaseStream;

        public int WaitFor()
        {
            process.WaitForExit();
            return process.ExitCode;
        }

        public void Destroy()
        {
            if (!process.HasExited)
            {
                process.Kill();
            }
        }
    }
}

namespace Java.IO
{
    public class Reader : Java.Lang.Object
    {
        internal TextReader Text;
    }

    public class InputStreamReader : Reader
    {
        public InputStreamReader(Stream stream)
        {
            Text = new StreamReader(stream);
        }
    }

    public class BufferedReader : Reader
    {
        public BufferedReader(Reader reader)
        {
            Text = reader.Text;
        }

        public string ReadLine()
        {
            return Text.ReadLine();
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        Color(int argb)
        {
            this.argb = argb;
        }

        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color Green => new Color(unchecked((int)0xFF008000));
        public static Color LightGreen => new Color(unchecked((int)0xFF90EE90));
        public static Color Silver => new Color(unchecked((int)0xFFC0C0C0));

        public static Color Rgb(int red, int green, int blue)
        {
            return new Color(unchecked((int)0xFF000000) | (red & 255) << 16 | (green & 255) << 8 | blue & 255);
        }

        public override string ToString()
        {
            return "#" + (argb & 0xFFFFFF).ToString("x6");
        }
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
        UnderlineText = 8
    }

    public class Bitmap : Java.Lang.Object
    {
        /// <summary>
        /// Every field stays as the constructor set it. A decoded bitmap always reports 0x0,
        /// because this stub never reads the image bytes.
        /// </summary>
        readonly int width, height;
        readonly Color[] pixels;
        readonly byte[] bytes;

        Bitmap(int width, int height, byte[] bytes)
        {
            this.width = width;
            this.height = height;
            this.bytes = bytes;
            pixels = new Color[width * height];
        }

        internal static Bitmap FromBytes(byte[] bytes)
        {
            return new Bitmap(0, 0, bytes);
        }

        /// <summary>
        /// The config is ignored. Android throws when the width or height is not positive; here a
        /// zero size still gives a bitmap, just one with no pixels.
        /// </summary>
        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            return new Bitmap(width, height, null);
        }

        /// <summary>
        /// Android throws when x or y is outside the bitmap. This stub only indexes a flat
        /// row-major array, so on a 4x4 bitmap SetPixel(5, 0) writes the pixel at (1, 1) instead of
        /// failing.
        /// </summary>
        public void SetPixel(int x, int y, Color color)
        {
            pixels[y * width + x] = color;
        }

        public override string ToString()
        {
            return bytes != null ? "bitmap(" + bytes.Length + " bytes)" : "bitmap(" + width + "x" + height + (pixels.Length == 1 ? " " + pixels[0] : "") + ")";
        }

        public sealed class Config : Java.Lang.Object
        {
            public static readonly Config Rgb565 = new Config();
        }
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// Android returns null when the bytes are not a decodable image. This stub always returns
        /// a bitmap that just keeps the sliced bytes.
        /// </summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            return Bitmap.FromBytes(data.Skip(offset).Take(length).ToArray());
        }
    }
}

namespace Android.Graphics.Drawables
{
    // The app imports this namespace; it calls nothing in it.
    public class ColorDrawable : Java.Lang.Object
    {
    }
}

namespace Android.Media
{
    public enum Stream
    {
        Music = 3
    }

    public enum ChannelConfiguration
    {
        Mono = 2
    }

    public enum Encoding
    {
        Pcm8bit = 3
    }

    public enum AudioTrackMode
    {
        Stream = 1
    }

    public enum PlayState
    {
        Stopped = 1,
        Playing = 3
    }

    public enum RingtoneType
    {
        Notification = 2
    }

    public class AudioAttributes : Java.Lang.Object
    {
    }

    public class MediaPlayer : Java.Lang.Object
    {
        string name;

        /// <summary>
        /// Android returns null when the player cannot be created. This stub always returns a
        /// player, and Start only prints the resource name.
        /// </summary>
        public static MediaPlayer Create(Context context, int resid)
        {
            return new MediaPlayer { name = Device.ResName(resid) ?? "0x" + resid.ToString("x") };
        }

        public static MediaPlayer Create(Context context, Android.Net.Uri uri)
        {
            return new MediaPlayer { name = uri.ToString() };
        }

        public void Start()
        {
            Device.Print("sound " + name);
        }
    }

    public static class RingtoneManager
    {
        /// <summary>
        /// The type is ignored, so every type gets the same notification-sound URI.
        /// </summary>
        public static Android.Net.Uri GetDefaultUri(RingtoneType type)
        {
            return Android.Net.Uri.Parse("content://settings/system/notification_sound");
        }
    }

    public class AudioTrack : Java.Lang.Object
    {
        /// <summary>
        /// All arguments are ignored, as is SetStereoVolume below, so nothing about the stream is
        /// checked or kept.
        /// </summary>
        public AudioTrack(Stream streamType, int sampleRateInHz, ChannelConfiguration channelConfig, Encoding audioFormat, int bufferSizeInBytes, AudioTrackMode mode)
        {
        }

        public PlayState PlayState { get; private set; } = PlayState.Stopped;

        public void SetStereoVolume(float leftGain, float rightGain)
        {
        }

        public void Play()
        {
            PlayState = PlayState.Playing;
        }

        /// <summary>
        /// Android reports an error for offsets or sizes outside the array. This stub never checks
        /// them: it reports every requested byte as written, even before Play.
        /// </summary>
        public int Write(byte[] audioData, int offsetInBytes, int sizeInBytes)
        {
            Device.Print("audio " + sizeInBytes + " bytes played");
            return sizeInBytes;
        }

        public void Release()
        {
            Device.Print("audio track released");
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return text;
        }
    }

    // The device's network is always up.
    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => new NetworkInfo();
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected => true;
    }
}

namespace Android.Telephony
{
    public class TelephonyManager : Java.Lang.Object
    {
        public string DeviceId => "356938035643809";
    }
}

namespace Android.Webkit
{
    public class WebView : Android.Views.View
    {
        string data, url;

        public WebView(Context context) : base(context)
        {
        }

        /// <summary>As on Android: "base64" data is decoded; other data is a data: URL's body, so '#' ends it and %xx is decoded.</summary>
        public void LoadData(string data, string mimeType, string encoding)
        {
            this.data = encoding == "base64" ? System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(data)) : System.Uri.UnescapeDataString(data.Split('#')[0]);
            url = null;
        }

        public void LoadUrl(string url)
        {
            this.url = url;
            data = null;
        }

        public void SetWebViewClient(WebViewClient client)
        {
        }

        internal override void Details(System.Text.StringBuilder sb)
        {
            sb.Append(url != null ? " url=" + url : "").Append(data != null ? " data=\"" + data + "\"" : "");
        }
    }

    public class WebViewClient : Java.Lang.Object
    {
    }
}

namespace Android.Util
{
    public static class Log
    {
        /// <summary>
        /// Android returns the number of bytes written to the log; this stub always returns 0.
        /// </summary>
        public static int Debug(string tag, string msg)
        {
            Device.Print("log D/" + tag + ": " + msg);
            return 0;
        }
    }
}

namespace Android.Provider
{
    // The app imports this namespace; it calls nothing in it.
    public static class Settings
    {
    }
}

namespace Android.Text.Method
{
    // The app imports this namespace; it calls nothing in it.
    public class PasswordTransformationMethod : Java.Lang.Object
    {
    }
}

namespace Android.Views.InputMethods
{
    // The app imports this namespace; it calls nothing in it.
    public class InputMethodManager : Java.Lang.Object
    {
    }
}

namespace Android.Support.V4.Content
{
    // Every permission is granted on this device.
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission)
        {
            return Permission.Granted;
        }
    }
}

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission)
        {
            return false;
        }

        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            Device.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Permission.Granted).ToArray()));
        }
    }

    public static class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            string title, text;
            int max, progress;

            public Builder(Context context, string channelId)
            {
            }

            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetOngoing(bool ongoing) => this;
            public Builder SetOnlyAlertOnce(bool onlyAlertOnce) => this;
            public Builder SetContentIntent(PendingIntent intent) => this;
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetLights(int argb, int onMs, int offMs) => this;
            public Builder SetVibrate(long[] pattern) => this;
            public Builder SetSound(Android.Net.Uri sound) => this;
            public Builder SetNumber(int number) => this;

            public Builder SetContentTitle(string title)
            {
                this.title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                this.text = text;
                return this;
            }

            /// <summary>
            /// The indeterminate flag is ignored here; only the title, text, max and progress reach
            /// the built Notification.
            /// </summary>
            public Builder SetProgress(int max, int progress, bool indeterminate)
            {
                this.max = max;
                this.progress = progress;
                return this;
            }

            public Notification Build()
            {
                var n = new Notification(0, text);
                n.SetLatestEventInfo(null, title, text, null);
                n.Max = max;
                n.Progress = progress;
                return n;
            }
        }
    }
}

namespace Android.Gms.Ads
{
    // The ad service stand-in: ads load and show at once, nothing is fetched.
    public class AdRequest : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdView : Android.Views.View
    {
        bool loaded;

        public AdView(Context context) : base(context)
        {
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Device.Print("ad: banner loaded");
        }

        internal override void Details(System.Text.StringBuilder sb)
        {
            sb.Append(loaded ? " (ad shown)" : "");
        }
    }

    public class InterstitialAd : Java.Lang.Object
    {
        public InterstitialAd(Context context)
        {
        }

        public string AdUnitId { get; set; }
        public bool IsLoaded { get; private set; }
        public bool IsLoading { get; private set; }

        public void LoadAd(AdRequest request)
        {
            IsLoading = true;
            Device.Post(() =>
            {
                IsLoading = false;
                IsLoaded = true;
                Device.Print("ad: interstitial loaded");
            });
        }

        public void Show()
        {
            if (IsLoaded)
            {
                IsLoaded = false;
                Device.Print("ad: interstitial shown");
            }
        }
    }
}

namespace Android.Gms.Ads.Purchase
{
    // The app imports this namespace; it calls nothing in it.
    public class InAppPurchaseResult : Java.Lang.Object
    {
    }
}

namespace Android.Gms.Ads.Rewarded
{
    public class ServerSideVerificationOptions : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public Builder SetUserId(string userId) => this;
            public Builder SetCustomData(string customData) => this;

            public ServerSideVerificationOptions Build()
            {
                return new ServerSideVerificationOptions();
            }
        }
    }

    public interface IRewardItem
    {
    }

    public class RewardedAdLoadCallback : Java.Lang.Object
    {
        public virtual void OnRewardedAdLoaded()
        {
        }

        public virtual void OnRewardedAdFailedToLoad(int p0)
        {
        }
    }

    public class RewardedAdCallback : Java.Lang.Object
    {
        public virtual void OnRewardedAdOpened()
        {
        }

        public virtual void OnUserEarnedReward(IRewardItem p0)
        {
        }

        public virtual void OnRewardedAdClosed()
        {
        }

        public virtual void OnRewardedAdFailedToShow(int p0)
        {
        }
    }

    public class RewardedAd : Java.Lang.Object
    {
        public RewardedAd(Context context, string adUnitId)
        {
        }

        public bool IsLoaded { get; private set; }

        public void SetServerSideVerificationOptions(ServerSideVerificationOptions options)
        {
        }

        /// <summary>
        /// Load never fails here: the request is ignored and OnRewardedAdFailedToLoad is never
        /// called.
        /// </summary>
        public void LoadAd(Android.Gms.Ads.AdRequest request, RewardedAdLoadCallback callback)
        {
            Device.Post(() =>
            {
                IsLoaded = true;
                Device.Print("ad: rewarded loaded");
                callback.OnRewardedAdLoaded();
            });
        }

        /// <summary>
        /// The open, reward and close callbacks all run in one posted step, even when no ad has
        /// loaded, and OnRewardedAdFailedToShow is never called.
        /// </summary>
        public void Show(Activity activity, RewardedAdCallback callback)
        {
            IsLoaded = false;
            Device.Post(() =>
            {
                Device.Print("ad: rewarded opened");
                callback.OnRewardedAdOpened();
                Device.Print("ad: reward earned");
                callback.OnUserEarnedReward(new Reward());
                Device.Print("ad: rewarded closed");
                callback.OnRewardedAdClosed();
            });
        }

        class Reward : Java.Lang.Object, IRewardItem
        {
        }
    }
}
