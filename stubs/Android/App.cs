// Stands in for the Android platform's app model (Mono.Android): activities, dialogs,
// notifications, intents, contexts, shared preferences and the OS helpers the app calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
        }
    }

    public static class Resource
    {
        public static class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }
        public bool IsApplication { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    public class Activity : Context
    {
        internal const int Created = 0, Started = 1, Resumed = 2, Paused = 3, Stopped = 4, Destroyed = 5;
        internal int State;
        internal bool InCreate, Finishing;
        internal Activity Caller;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal readonly List<Action> Results = new List<Action>();
        internal View Content;
        internal Menu OptionsMenu;
        string title;

        public string Title
        {
            get { return title ?? (title = GetType().GetCustomAttribute<ActivityAttribute>(true)?.Label ?? GetType().Name); }
            set { title = value; }
        }

        public Intent Intent { get; set; }
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public Context BaseContext => this;
        public Java.Lang.Class Class => new Java.Lang.Class(GetType());

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected internal virtual void OnStart()
        {
        }

        protected internal virtual void OnRestart()
        {
        }

        protected internal virtual void OnResume()
        {
        }

        protected internal virtual void OnPause()
        {
        }

        protected internal virtual void OnStop()
        {
        }

        protected internal virtual void OnDestroy()
        {
        }

        protected internal virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }

        public virtual bool OnPrepareOptionsMenu(IMenu menu)
        {
            return true;
        }

        public virtual bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            return false;
        }

        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
        }

        public virtual void OnContextMenuClosed(IMenu menu)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        public virtual void SetContentView(int layoutResID)
        {
            Content = LayoutInflater.Build(this, layoutResID);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return Content?.FindViewById<T>(id);
        }

        public void RunOnUiThread(Action action)
        {
            Device.RunOnUi(action);
        }

        public void Finish()
        {
            Device.Finish(this);
        }

        public void SetResult(Result resultCode)
        {
            ResultCode = resultCode;
        }

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            Device.StartActivity(this, intent, requestCode);
        }

        public void RegisterForContextMenu(View view)
        {
            view.ContextMenuOwner = this;
        }

        public void OpenContextMenu(View view)
        {
            Device.OpenContextMenu(view);
        }

        public void OpenOptionsMenu()
        {
            Device.OpenOptionsMenu(this);
        }
    }

    public class ListActivity : Activity
    {
        ListView list;

        public BaseAdapter ListAdapter
        {
            get { return List.Adapter; }
            set { List.Adapter = value; }
        }

        ListView List
        {
            get
            {
                if (list == null)
                {
                    list = new ListView(this) { IdName = "list" };
                    list.ItemClick += (s, e) => OnListItemClick(list, e.View, e.Position, e.Id);
                    Content = list;
                }
                return list;
            }
        }

        protected virtual void OnListItemClick(ListView l, View v, int position, long id)
        {
        }
    }

    public class Dialog : Java.Lang.Object
    {
        static readonly List<Dialog> open = new List<Dialog>();
        internal readonly Activity Owner;
        internal View View;
        internal bool Cancelable = true;
        internal EventHandler<DialogClickEventArgs> OnPositive, OnNegative;

        public Dialog(Context context)
        {
            // A context that is not an Activity leaves Owner null, so such a dialog is never found
            // by TopOf for any activity; Android instead fails when a dialog built on a
            // non-activity context is shown.
            Owner = context as Activity;
        }

        public string Title { get; private set; }
        public string Message { get; private set; }
        public string Positive { get; internal set; }
        public string Negative { get; internal set; }

        public void SetTitle(string title)
        {
            Title = title;
        }

        public void SetMessage(string message)
        {
            Message = message;
        }

        public void SetCancelable(bool flag)
        {
            Cancelable = flag;
        }

        /// <summary>
        /// Show only records the dialog in a static list, with the last one shown on top. Nothing
        /// is drawn, unlike Android, which adds a window.
        /// </summary>
        public void Show()
        {
            lock (open)
            {
                open.Remove(this);
                open.Add(this);
            }
        }

        public void Dismiss()
        {
            lock (open)
            {
                open.Remove(this);
            }
        }

        internal Action Press(bool positive)
        {
            var h = positive ? OnPositive : OnNegative;
            if ((positive ? Positive : Negative) == null && (positive || !Cancelable))
            {
                throw new ArgumentException("the dialog has no " + (positive ? "positive" : "negative") + " button");
            }
            return () =>
            {
                Dismiss();
                h?.Invoke(this, new DialogClickEventArgs());
            };
        }

        internal void Back()
        {
            if (Cancelable)
            {
                Dismiss();
            }
        }

        internal static Dialog TopOf(Activity a)
        {
            lock (open)
            {
                return a == null ? null : open.LastOrDefault(d => d.Owner == a);
            }
        }

        internal static void CloseAll(Activity a)
        {
            lock (open)
            {
                open.RemoveAll(d => d.Owner == a);
            }
        }
    }

    public class AlertDialog : Dialog
    {
        AlertDialog(Context context) : base(context)
        {
        }

        public class Builder
        {
            readonly Context context;
            string title, message, positive, negative;
            EventHandler<DialogClickEventArgs> onPositive, onNegative;
            bool cancelable = true;
            View view;

            public Builder(Context context)
            {
                this.context = context;
            }

            public Builder SetTitle(string title)
            {
                this.title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                this.message = message;
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                this.cancelable = cancelable;
                return this;
            }

            public Builder SetView(View view)
            {
                this.view = view;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                positive = text;
                onPositive = handler;
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                negative = text;
                onNegative = handler;
                return this;
            }

            public AlertDialog Create()
            {
                var d = new AlertDialog(context) { View = view, Cancelable = cancelable, Positive = positive, Negative = negative, OnPositive = onPositive, OnNegative = onNegative };
                d.SetTitle(title);
                d.SetMessage(message);
                return d;
            }

            public AlertDialog Show()
            {
                var d = Create();
                d.Show();
                return d;
            }
        }
    }

    public class ProgressDialog : Dialog
    {
        public ProgressDialog(Context context) : base(context)
        {
        }
    }

    [Flags]
    public enum NotificationFlags
    {
        ShowLights = 1,
        OngoingEvent = 2,
        OnlyAlertOnce = 8,
        AutoCancel = 16,
        NoClear = 32
    }

    public enum NotificationImportance
    {
        Default = 3
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 0x8000000,
        CancelCurrent = 0x10000000,
        OneShot = 0x40000000
    }

    public class Notification : Java.Lang.Object
    {
        internal string Title, Text;
        internal int Max, Progress;

        /// <summary>
        /// The icon is ignored, and the ticker text becomes the content text until
        /// SetLatestEventInfo replaces it. Android keeps the icon and ticker text in their own
        /// fields.
        /// </summary>
        public Notification(int icon, string tickerText)
        {
            Text = tickerText;
        }

        public NotificationFlags Flags { get; set; }
        public int LedARGB { get; set; }
        public int LedOffMS { get; set; }
        public int LedOnMS { get; set; }

        /// <summary>
        /// The context and contentIntent are ignored, so no intent is ever attached to the
        /// notification, unlike Android.
        /// </summary>
        public void SetLatestEventInfo(Context context, string contentTitle, string contentText, PendingIntent contentIntent)
        {
            Title = contentTitle;
            Text = contentText;
        }

        public override string ToString()
        {
            return Title + ": " + Text + (Max > 0 ? " [" + Progress + "/" + Max + "]" : "");
        }
    }

    public class NotificationChannel : Java.Lang.Object
    {
        /// <summary>
        /// Every argument is ignored here, unlike Android, which stores the channel's id, name and
        /// importance.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
        }

        public string Description { get; set; }

        /// <summary>
        /// The sound and audio attributes are ignored here.
        /// </summary>
        public void SetSound(Android.Net.Uri sound, Android.Media.AudioAttributes audioAttributes)
        {
        }
    }

    public class NotificationManager : Java.Lang.Object
    {
        readonly HashSet<int> shown = new HashSet<int>();

        public void Notify(int id, Notification notification)
        {
            lock (shown)
            {
                shown.Add(id);
            }
            // Nothing is posted to a status bar, unlike Android. The notification is only printed
            // as a device line, and its id is remembered so that Cancel can report it.
            Device.Print("notification " + id + ": " + notification);
        }

        public void Cancel(int id)
        {
            lock (shown)
            {
                if (!shown.Remove(id))
                {
                    return;
                }
            }
            Device.Print("notification " + id + " cancelled");
        }

        /// <summary>
        /// Does nothing in this stub; Android registers the channel.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel)
        {
        }
    }

    public class PendingIntent : Java.Lang.Object
    {
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            // Every argument is ignored, and the result carries no intent, unlike Android, where
            // the pending intent can later launch the given intent.
            return new PendingIntent();
        }
    }
}

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0
    }

    [Flags]
    public enum ActivityFlags
    {
        NoAnimation = 0x10000,
        NewTask = 0x10000000
    }

    public class DialogClickEventArgs : EventArgs
    {
        internal DialogClickEventArgs()
        {
        }
    }

    public class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string NotificationService = "notification";
        public const string TelephonyService = "phone";
        public const string VibratorService = "vibrator";
        static readonly Android.App.NotificationManager notifications = new Android.App.NotificationManager();

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            return SharedPreferences.Get(name);
        }

        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case ConnectivityService:
                    return new Android.Net.ConnectivityManager();
                case NotificationService:
                    return notifications;
                case TelephonyService:
                    return new Android.Telephony.TelephonyManager();
                case VibratorService:
                    return new Vibrator();
            }
            return null;
        }

        public void StartActivity(Intent intent)
        {
            Device.StartActivity(this, intent, -1);
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        readonly Dictionary<string, object> extras = new Dictionary<string, object>();
        internal Type Component;

        public Intent()
        {
        }

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public Intent(Context packageContext, Java.Lang.Class cls) : this(packageContext, cls.Type)
        {
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        /// <summary>
        /// The flags are ignored and nothing is stored, unlike Android, which keeps them on the
        /// intent.
        /// </summary>
        public Intent SetFlags(ActivityFlags flags)
        {
            return this;
        }

        Intent Put(string name, object value)
        {
            extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        public Intent PutExtra(string name, sbyte value) => Put(name, value);
        public Intent PutExtra(string name, string[] value) => Put(name, value);
        public Intent PutExtra(string name, byte[] value) => Put(name, value);
        public Intent PutExtra(string name, Bundle value) => Put(name, value);

        T Get<T>(string name, T defaultValue)
        {
            object v;
            return extras.TryGetValue(name, out v) && v is T ? (T)v : defaultValue;
        }

        public string GetStringExtra(string name) => Get<string>(name, null);
        public int GetIntExtra(string name, int defaultValue) => Get(name, defaultValue);
        public bool GetBooleanExtra(string name, bool defaultValue) => Get(name, defaultValue);
        public sbyte GetByteExtra(string name, sbyte defaultValue) => Get(name, defaultValue);
        public string[] GetStringArrayExtra(string name) => Get<string[]>(name, null);
        public byte[] GetByteArrayExtra(string name) => Get<byte[]>(name, null);
        public Bundle GetBundleExtra(string name) => Get<Bundle>(name, null);
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        int GetInt(string key, int defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor Remove(string key);
        bool Commit();
    }

    // One preferences file per name, in Android's XML form, under Device.DataDir/shared_prefs.
    class SharedPreferences : ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> all = new Dictionary<string, SharedPreferences>();
        readonly string file;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        SharedPreferences(string file)
        {
            this.file = file;
            if (!File.Exists(file))
            {
                return;
            }
            // Only string, boolean and int entries are read. Long, float and string-set entries,
            // which Android also writes, are skipped silently.
            foreach (var e in XElement.Load(file).Elements())
            {
                var v = (string)e.Attribute("value");
                var key = (string)e.Attribute("name");
                switch (e.Name.LocalName)
                {
                    case "string":
                        values[key] = e.Value;
                        break;
                    case "boolean":
                        values[key] = v == "true";
                        break;
                    case "int":
                        values[key] = int.Parse(v);
                        break;
                }
            }
        }

        internal static SharedPreferences Get(string name)
        {
            var file = Path.GetFullPath(Path.Combine(Device.DataDir, "shared_prefs", name + ".xml"));
            lock (all)
            {
                SharedPreferences p;
                if (!all.TryGetValue(file, out p))
                {
                    all[file] = p = new SharedPreferences(file);
                }
                return p;
            }
        }

        T Get<T>(string key, T defValue)
        {
            lock (values)
            {
                object v;
                return values.TryGetValue(key, out v) ? (T)v : defValue;
            }
        }

        public string GetString(string key, string defValue) => Get(key, defValue);
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
        public int GetInt(string key, int defValue) => Get(key, defValue);

        public ISharedPreferencesEditor Edit()
        {
            return new Editor(this);
        }

        class Editor : ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly List<Action<Dictionary<string, object>>> changes = new List<Action<Dictionary<string, object>>>();

            public Editor(SharedPreferences prefs)
            {
                this.prefs = prefs;
            }

            ISharedPreferencesEditor Change(Action<Dictionary<string, object>> change)
            {
                changes.Add(change);
                return this;
            }

            public ISharedPreferencesEditor PutString(string key, string value) => Change(d => d[key] = value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Change(d => d[key] = value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Change(d => d[key] = value);
            public ISharedPreferencesEditor Remove(string key) => Change(d => d.Remove(key));

            public bool Commit()
            {
                lock (prefs.values)
                {
                    changes.ForEach(c => c(prefs.values));
                    changes.Clear();
                    var map = new XElement("map", prefs.values.Select(kv => kv.Value is string
                        ? new XElement("string", new XAttribute("name", kv.Key), kv.Value)
                        : new XElement(kv.Value is bool ? "boolean" : "int", new XAttribute("name", kv.Key), new XAttribute("value", kv.Value.ToString().ToLowerInvariant()))));
                    Directory.CreateDirectory(Path.GetDirectoryName(prefs.file));
                    File.WriteAllText(prefs.file, "<?xml version='1.0' encoding='utf-8' standalone='yes' ?>\n" + map + "\n");
                }
                // Commit always reports true here. A failed write throws from File.WriteAllText
                // instead, whereas Android's commit returns false.
                return true;
            }
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        /// <summary>
        /// This Bundle holds only byte arrays, unlike Android's, which holds values of many types.
        /// </summary>
        readonly Dictionary<string, byte[]> arrays = new Dictionary<string, byte[]>();

        public void PutByteArray(string key, byte[] value)
        {
            arrays[key] = value;
        }

        public byte[] GetByteArray(string key)
        {
            byte[] v;
            return arrays.TryGetValue(key, out v) ? v : null;
        }
    }

    public enum BuildVersionCodes
    {
        Honeycomb = 11,
        O = 26,
        P = 28
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// SdkInt is fixed at P, unlike Android, where it reports the running device's API
            /// level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public static class Process
    {
        public static int MyPid()
        {
            return System.Diagnostics.Process.GetCurrentProcess().Id;
        }

        public static void KillProcess(int pid)
        {
            // The pid is not used to pick a process. Device.Kill only prints it and runs
            // Device.Killed, whereas Android kills the given process.
            Device.Kill(pid);
        }
    }

    public class Vibrator : Java.Lang.Object
    {
        public void Vibrate(long[] pattern, int repeat)
        {
            // The device does not vibrate and repeat is ignored; the pattern is only printed.
            Device.Print("vibrate " + string.Join(",", pattern));
        }
    }
}
