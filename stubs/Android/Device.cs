// Stands in for the Android device: the UI thread, the activity manager, the app's resources,
// the device's own printed events and the console/test input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android
{
    public static class Device
    {
        public static string DataDir = "device-data";
        static TextWriter output;
        public static TextWriter Output
        {
            get { return output ?? System.Console.Out; }
            set { output = value; }
        }
        /// <summary>
        /// By default a kill ends this whole program with exit code 0; tests can replace Killed.
        /// </summary>
        public static Action Killed = () => Environment.Exit(0);
        public static Action<Exception> Crashed = e => Environment.Exit(1);

        static readonly List<string> events = new List<string>();
        public static List<string> Events
        {
            get { lock (events) return new List<string>(events); }
        }

        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static Thread ui;
        static readonly List<Activity> stack = new List<Activity>();
        static bool home;
        static Assembly app;
        static readonly Dictionary<string, Dictionary<string, int>> ids = new Dictionary<string, Dictionary<string, int>>();
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        public static Activity Top
        {
            get { lock (stack) return stack.Count == 0 ? null : stack[stack.Count - 1]; }
        }

        public static Dialog Dialog
        {
            get { return Android.App.Dialog.TopOf(Top); }
        }

        public static Menu Menu { get; private set; }

        // ---- start, UI thread ----

        public static void Start(Assembly appAssembly)
        {
            if (ui == null)
            {
                app = appAssembly;
                LoadDesigner();
                ui = new Thread(Loop) { IsBackground = true, Name = "main" };
                ui.Start();
            }
            if (Top != null)
            {
                return;
            }
            var launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>(false)?.MainLauncher == true);
            Run(() => Guard(() => Launch(null, new Intent(null, launcher) { Action = "android.intent.action.MAIN" }, -1)));
            Idle();
        }

        static void Loop()
        {
            foreach (var a in queue.GetConsumingEnumerable())
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Crash(e);
                }
            }
        }

        internal static bool OnUi
        {
            get { return Thread.CurrentThread == ui; }
        }

        internal static void CheckThread()
        {
            if (ui != null && !OnUi)
            {
                // Android throws CalledFromWrongThreadException here; this stub throws a plain
                // InvalidOperationException that carries the same message.
                throw new InvalidOperationException("Only the original thread that created a view hierarchy can touch its views.");
            }
        }

        internal static void Post(Action a)
        {
            queue.Add(a);
        }

        internal static void RunOnUi(Action a)
        {
            if (OnUi)
            {
                a();
            }
            else
            {
                Post(a);
            }
        }

        public static void Run(Action action)
        {
            if (OnUi)
            {
                action();
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        public static T Run<T>(Func<T> func)
        {
            T result = default(T);
            Run(() => { result = func(); });
            return result;
        }

        public static bool WaitUntil(Func<bool> cond, int timeoutMs = 10000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (true)
            {
                if (Run(cond))
                {
                    return true;
                }
                if (DateTime.UtcNow > end)
                {
                    return false;
                }
                Thread.Sleep(20);
            }
        }

        static void Idle()
        {
            for (int i = 0; i < 50; i++)
            {
                Run(() => { });
                if (queue.Count == 0)
                {
                    return;
                }
            }
        }

        // Runs app code from an input; what the app leaves unhandled ends it, as on a phone.
        static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Crash(e);
            }
        }

        static void Crash(Exception e)
        {
            Print("FATAL EXCEPTION in main: " + e);
            // Where Android would end the app's process, this runs Crashed, which by default exits
            // the program with code 1.
            Crashed(e);
        }

        internal static void Kill(int pid)
        {
            Print("process " + pid + " killed");
            Killed();
        }

        // ---- printed device lines ----

        internal static void Print(string line)
        {
            lock (events)
            {
                events.Add(line);
                Output.WriteLine("* " + line);
                Output.Flush();
            }
        }

        internal static string OneLine(string s)
        {
            return s?.Replace("\r\n", "\n").Replace("\n", "\\n");
        }

        // ---- resources ----

        static void LoadDesigner()
        {
            var attr = app.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>();
            var designer = app.GetType(attr.FullName, true);
            foreach (var kind in designer.GetNestedTypes())
            {
                var map = new Dictionary<string, int>();
                foreach (var f in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    int v = (int)f.GetValue(null);
                    map[f.Name] = v;
                    names[v] = f.Name;
                }
                ids[kind.Name] = map;
            }
        }

        internal static string ResName(int id)
        {
            string n;
            return names.TryGetValue(id, out n) ? n : null;
        }

        internal static int ResId(string kind, string name)
        {
            Dictionary<string, int> map;
            int v;
            return ids.TryGetValue(kind, out map) && map.TryGetValue(name, out v) ? v : -1;
        }

        internal static Stream Layout(int id)
        {
            var name = ResName(id);
            var s = name == null ? null : app.GetManifestResourceStream("layout/" + name + ".axml");
            if (s == null)
            {
                // The message imitates Android's Resources$NotFoundException, but the type thrown
                // is InvalidOperationException.
                throw new InvalidOperationException("Resources$NotFoundException: layout 0x" + id.ToString("x") + " (" + name + ")");
            }
            return s;
        }

        // ---- activities ----

        internal static void StartActivity(Context caller, Intent intent, int requestCode)
        {
            if (intent.Component == null)
            {
                var url = intent.Data?.ToString() ?? "";
                if (url.StartsWith("smsto:") || url.StartsWith("sms:"))
                {
                    // An intent without a component is never resolved to another app and never
                    // fails with ActivityNotFoundException, as it could on Android. It is only
                    // printed, as an SMS compose line or as an open line.
                    Print("sms compose to " + url.Substring(url.IndexOf(':') + 1) + ": " + intent.GetStringExtra("sms_body"));
                }
                else
                {
                    Print("open " + (intent.Action == Intent.ActionView ? "link " : intent.Action + " ") + url);
                }
                return;
            }
            Post(() => Launch(caller as Activity, intent, requestCode));
        }

        static void Launch(Activity caller, Intent intent, int requestCode)
        {
            var a = Top;
            if (a != null && a.State == Activity.Resumed)
            {
                a.State = Activity.Paused;
                a.OnPause();
            }
            // Any Activity type with a public parameterless constructor can be launched. Android
            // would also require the activity to be declared in the manifest.
            var b = (Activity)Activator.CreateInstance(intent.Component);
            b.Intent = intent;
            b.Caller = caller;
            b.RequestCode = requestCode;
            lock (stack)
            {
                stack.Add(b);
            }
            b.InCreate = true;
            try
            {
                // OnCreate always receives null here, because activities are never re-created.
                // Android passes the saved state when it re-creates an activity.
                b.OnCreate(null);
            }
            finally
            {
                b.InCreate = false;
            }
            if (b.Finishing)
            {
                FinishNow(b);
                return;
            }
            if (home)
            {
                return;
            }
            Show(b);
            if (a != null && a.State == Activity.Paused)
            {
                a.State = Activity.Stopped;
                a.OnStop();
            }
        }

        static void Show(Activity a)
        {
            if (a.State == Activity.Stopped)
            {
                a.OnRestart();
            }
            if (a.State == Activity.Stopped || a.State == Activity.Created)
            {
                a.State = Activity.Started;
                a.OnStart();
            }
            while (a.Results.Count > 0)
            {
                var r = a.Results[0];
                a.Results.RemoveAt(0);
                r();
            }
            a.State = Activity.Resumed;
            a.OnResume();
        }

        internal static void Finish(Activity b)
        {
            if (b.Finishing)
            {
                return;
            }
            b.Finishing = true;
            if (!b.InCreate)
            {
                Post(() => FinishNow(b));
            }
        }

        static void FinishNow(Activity b)
        {
            if (b.State == Activity.Destroyed)
            {
                return;
            }
            bool wasTop = b == Top;
            if (b.State == Activity.Resumed)
            {
                b.State = Activity.Paused;
                b.OnPause();
            }
            lock (stack)
            {
                stack.Remove(b);
            }
            SendResult(b);
            if (wasTop && !home && Top != null)
            {
                Show(Top);
            }
            if (b.State == Activity.Paused || b.State == Activity.Started)
            {
                b.State = Activity.Stopped;
                b.OnStop();
            }
            b.State = Activity.Destroyed;
            Android.App.Dialog.CloseAll(b);
            b.OnDestroy();
        }

        static void SendResult(Activity b)
        {
            var c = b.Caller;
            if (b.RequestCode >= 0 && c != null && c.State != Activity.Destroyed)
            {
                var code = b.ResultCode;
                var data = b.ResultData;
                c.Results.Add(() => c.OnActivityResult(b.RequestCode, code, data));
            }
        }

        static void GoHome()
        {
            var t = Top;
            if (home || t == null)
            {
                return;
            }
            home = true;
            if (t.State == Activity.Resumed)
            {
                t.State = Activity.Paused;
                t.OnPause();
            }
            if (t.State == Activity.Paused || t.State == Activity.Started)
            {
                t.State = Activity.Stopped;
                t.OnStop();
            }
        }

        static void Return()
        {
            home = false;
            if (Top != null && Top.State != Activity.Resumed)
            {
                Show(Top);
            }
        }

        // ---- menus ----

        internal static void OpenOptionsMenu(Activity a)
        {
            if (a.OptionsMenu == null)
            {
                var m = new Menu(a, 0, null);
                if (!a.OnCreateOptionsMenu(m))
                {
                    return;
                }
                a.OptionsMenu = m;
            }
            if (a.OnPrepareOptionsMenu(a.OptionsMenu) && a.OptionsMenu.Items.Count > 0)
            {
                Menu = a.OptionsMenu;
            }
        }

        internal static void OpenContextMenu(View v)
        {
            var a = v.ContextMenuOwner;
            if (a == null)
            {
                return;
            }
            var m = new Menu(a, 6, null);
            a.OnCreateContextMenu(m, v, null);
            if (m.Items.Count > 0)
            {
                Menu = m;
            }
        }

        /// <summary>Closes the open menu without a choice; a context menu's activity is told.</summary>
        static void CloseMenu()
        {
            var m = Menu;
            Menu = null;
            if (m != null && m.FeatureId == 6)
            {
                Guard(() => m.Owner.OnContextMenuClosed(m));
            }
        }

        static void Choose(string what)
        {
            var m = Menu;
            if (m == null)
            {
                throw new ArgumentException("no menu is open");
            }
            int n;
            var item = m.Items.FirstOrDefault(i => i.Title == what) ?? m.Items.FirstOrDefault(i => int.TryParse(what, out n) && i.ItemId == n);
            if (item == null)
            {
                throw new ArgumentException("no menu item " + what);
            }
            Menu = null;
            Guard(() =>
            {
                m.Owner.OnMenuItemSelected(m.FeatureId, item);
                if (m.FeatureId == 6)
                {
                    m.Owner.OnContextMenuClosed(m);
                }
                if (item.SubMenu != null && item.SubMenu.Items.Count > 0)
                {
                    Menu = item.SubMenu;
                }
            });
        }

        // ---- finding views ----

        struct Entry
        {
            public View View;
            public int Depth;
            public int Row;
        }

        static List<Entry> Walk()
        {
            var list = new List<Entry>();
            var t = Top;
            if (t != null)
            {
                Walk(t.Content, 0, -1, list);
                var d = Dialog;
                if (d != null)
                {
                    Walk(d.View, 1, -1, list);
                }
            }
            return list;
        }

        static void Walk(View v, int depth, int row, List<Entry> list)
        {
            if (v == null)
            {
                return;
            }
            list.Add(new Entry { View = v, Depth = depth, Row = row });
            var g = v as ViewGroup;
            if (g != null)
            {
                foreach (var c in g.Children.ToList())
                {
                    Walk(c, depth + 1, row, list);
                }
            }
            var l = v as ListView;
            if (l != null)
            {
                var rows = l.BuildRows();
                for (int i = 0; i < rows.Count; i++)
                {
                    Walk(rows[i], depth + 2, i, list);
                }
            }
        }

        public static View Find(string name)
        {
            return Run(() => Find(Walk(), name));
        }

        static View Find(List<Entry> all, string name)
        {
            if (name.StartsWith("#"))
            {
                int n;
                return int.TryParse(name.Substring(1), out n) && n >= 1 && n <= all.Count ? all[n - 1].View : null;
            }
            int row = -1;
            int at = name.IndexOf('@');
            if (at > 0)
            {
                row = int.Parse(name.Substring(at + 1));
                name = name.Substring(0, at);
            }
            return all.FirstOrDefault(e => e.View.IdName == name && (row < 0 || e.Row == row)).View;
        }

        static T Target<T>(List<Entry> all, string name) where T : View
        {
            var v = Find(all, name ?? "");
            if (v == null)
            {
                throw new ArgumentException("no view " + name);
            }
            var t = v as T;
            if (t == null)
            {
                throw new ArgumentException(name + " is a " + v.GetType().Name + ", not a " + typeof(T).Name);
            }
            var d = Dialog;
            if (d != null && !IsIn(v, d.View))
            {
                throw new ArgumentException("a dialog is open");
            }
            if (!v.Shown || !v.Enabled)
            {
                throw new ArgumentException(name + " is not shown or not enabled");
            }
            CloseMenu();
            return t;
        }

        static bool IsIn(View v, View root)
        {
            for (; v != null; v = v.Parent)
            {
                if (v == root)
                {
                    return true;
                }
            }
            return false;
        }

        // ---- input ----

        public static void Command(string line)
        {
            line = (line ?? "").Trim();
            var parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            var verb = parts.Length > 0 ? parts[0] : "";
            var arg = parts.Length > 1 ? parts[1] : null;
            var rest = parts.Length > 2 ? parts[2] : "";
            if (verb == "" || verb.StartsWith("#") || verb == "screen" || verb == "quit")
            {
                return;
            }
            if (verb == "sleep")
            {
                Thread.Sleep(int.Parse(arg));
                return;
            }
            Run(() => Execute(verb, arg, rest, line.Substring(verb.Length).Trim()));
            Idle();
        }

        static void Execute(string verb, string arg, string rest, string all)
        {
            List<Entry> views = null;
            Guard(() => views = Walk());
            var top = Top;
            int n;
            bool number = int.TryParse(rest, out n);
            if (views == null)
            {
                return;
            }
            if ((verb == "seek" || verb == "select" || verb == "item") && !number)
            {
                throw new ArgumentException(verb + " needs a view and a number");
            }
            switch (verb)
            {
                case "tap":
                    var v = Target<View>(views, arg);
                    Guard(() => v.PerformClick());
                    break;
                case "hold":
                    var h = Target<View>(views, arg);
                    Guard(() => OpenContextMenu(h));
                    break;
                case "type":
                    var e = Target<EditText>(views, arg);
                    Guard(() => e.Text = rest);
                    break;
                case "seek":
                    var s = Target<SeekBar>(views, arg);
                    Guard(() => s.Progress = n);
                    break;
                case "select":
                    var sp = Target<Spinner>(views, arg);
                    sp.Select(n);
                    break;
                case "item":
                    var l = Target<ListView>(views, arg);
                    var row = l.Row(n);
                    Guard(() => l.RaiseItemClick(row, n));
                    break;
                case "menu":
                    if (top == null || Dialog != null)
                    {
                        throw new ArgumentException("no activity or a dialog is open");
                    }
                    Guard(() => OpenOptionsMenu(top));
                    break;
                case "choose":
                    Choose(all);
                    break;
                case "ok":
                case "cancel":
                    var d = Dialog;
                    if (d == null)
                    {
                        throw new ArgumentException("no dialog is open");
                    }
                    Guard(d.Press(verb == "ok"));
                    break;
                case "back":
                    if (Menu != null)
                    {
                        CloseMenu();
                    }
                    else if (Dialog != null)
                    {
                        Dialog.Back();
                    }
                    else if (top != null)
                    {
                        Guard(top.OnBackPressed);
                    }
                    break;
                case "home":
                    CloseMenu();
                    Guard(GoHome);
                    break;
                case "return":
                    Guard(Return);
                    break;
                default:
                    throw new ArgumentException("unknown command " + verb);
            }
        }

        // ---- screen ----

        public static string Screen()
        {
            return Run(() =>
            {
                var sb = new StringBuilder();
                var t = Top;
                if (t == null)
                {
                    return "(no activity)" + Environment.NewLine;
                }
                sb.Append("== ").Append(t.GetType().Name).Append(": ").Append(t.Title).Append(home ? " (in background)" : "").AppendLine(" ==");
                var all = new List<Entry>();
                Guard(() => all = Walk());
                var d = Dialog;
                for (int i = 0; i < all.Count; i++)
                {
                    var e = all[i];
                    if (d != null && e.View == d.View)
                    {
                        sb.Append("-- dialog: ").Append(d.Title).Append(" | ").AppendLine(OneLine(d.Message));
                    }
                    var row = e.View.Parent is ListView ? "row " + e.Row + ": " : "";
                    sb.Append(' ', e.Depth * 2).Append('#').Append(i + 1).Append(' ').Append(row).AppendLine(e.View.Describe());
                }
                if (d != null && d.View == null)
                {
                    sb.Append("-- dialog: ").Append(d.Title).Append(" | ").AppendLine(OneLine(d.Message));
                }
                if (d != null && (d.Positive ?? d.Negative) != null)
                {
                    sb.Append("   buttons: ").Append(d.Positive != null ? "[ok: " + d.Positive + "] " : "").AppendLine(d.Negative != null ? "[cancel: " + d.Negative + "]" : "");
                }
                var m = Menu;
                if (m != null)
                {
                    sb.Append("-- menu").Append(m.Header != null ? ": " + m.Header : "").AppendLine();
                    foreach (var item in m.Items)
                    {
                        sb.Append("   - ").Append(item.Title).Append(" (").Append(item.ItemId).Append(item.SubMenu != null ? ", sub-menu" : "").AppendLine(")");
                    }
                }
                return sb.ToString();
            });
        }

        // ---- console ----

        public static void Console(TextReader input)
        {
            Output.Write(Screen());
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (line.Trim() == "quit")
                {
                    return;
                }
                try
                {
                    Command(line);
                }
                catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException)
                {
                    Output.WriteLine("! " + e.Message);
                }
                Output.Write(Screen());
                Output.Flush();
            }
        }
    }
}
