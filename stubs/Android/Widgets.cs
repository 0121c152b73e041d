// Stands in for the Android platform's views and widgets (Mono.Android): the view tree built
// from the app's layout files, the widgets' state and events, adapters, menus and toasts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Widget;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1
    }

    public class View : Java.Lang.Object
    {
        internal int Id = -1;
        internal string IdName, Kind;
        internal View Parent;
        internal Activity ContextMenuOwner;
        internal Color? Background;

        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }
        ViewStates visibility;

        /// <summary>As on Android, changed on the UI thread only.</summary>
        public ViewStates Visibility
        {
            get
            {
                return visibility;
            }
            set
            {
                Device.CheckThread();
                visibility = value;
            }
        }

        public bool Enabled { get; set; } = true;
        public Java.Lang.Object Tag { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public event EventHandler Click;

        public void SetBackgroundColor(Color color)
        {
            Background = color;
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)Search(id);
        }

        internal virtual View Search(int id)
        {
            return Id == id ? this : null;
        }

        public virtual bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        internal bool Shown
        {
            get
            {
                for (var v = this; v != null; v = v.Parent)
                {
                    var f = v.Parent as ViewFlipper;
                    if (v.Visibility != ViewStates.Visible || f != null && f.Current != v)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public string Describe()
        {
            var sb = new StringBuilder();
            if (IdName != null)
            {
                sb.Append(IdName).Append(' ');
            }
            sb.Append(Kind ?? GetType().Name);
            Details(sb);
            if (!Enabled)
            {
                sb.Append(" disabled");
            }
            if (Visibility != ViewStates.Visible)
            {
                sb.Append(' ').Append(Visibility.ToString().ToLowerInvariant());
            }
            else if (!Shown)
            {
                sb.Append(" hidden");
            }
            if (Background != null)
            {
                sb.Append(" bg=").Append(Background);
            }
            return sb.ToString();
        }

        internal virtual void Details(StringBuilder sb)
        {
        }
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        /// <summary>
        /// Android throws when the child already has a parent. This stub only repoints Parent, so a
        /// child added twice stays listed under its old group as well.
        /// </summary>
        public void AddView(View child)
        {
            Children.Add(child);
            child.Parent = this;
        }

        internal override View Search(int id)
        {
            return base.Search(id) ?? Children.Select(c => c.Search(id)).FirstOrDefault(v => v != null);
        }

        /// <summary>
        /// The width and height are ignored; this stub does no measuring or layout.
        /// </summary>
        public class LayoutParams : Java.Lang.Object
        {
            public const int FillParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
            }
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
        readonly Context context;

        internal LayoutInflater(Context context)
        {
            this.context = context;
        }

        /// <summary>
        /// When root is given and attachToRoot is true, Android returns root. This stub always
        /// returns the inflated view itself, so callers get the child rather than the root.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var v = Build(context, resource);
            if (root != null && attachToRoot)
            {
                root.AddView(v);
            }
            return v;
        }

        internal static View Build(Context c, int id)
        {
            if (id == Resource.Layout.SimpleListItem1 || id == Resource.Layout.SimpleSpinnerItem || id == Resource.Layout.SimpleSpinnerDropDownItem)
            {
                return new TextView(c) { IdName = "text1", Id = 16908308 };
            }
            using (var s = Device.Layout(id))
            {
                return Build(c, XElement.Load(s));
            }
        }

        /// <summary>
        /// Every child element is cast to ViewGroup. A child under a leaf tag such as TextView
        /// therefore throws InvalidCastException, where Android reports an InflateException.
        /// </summary>
        static View Build(Context c, XElement e)
        {
            var v = Create(c, e.Name.LocalName);
            foreach (var a in e.Attributes().Where(a => a.Name.Namespace == A))
            {
                Apply(v, a.Name.LocalName, a.Value);
            }
            foreach (var child in e.Elements())
            {
                ((ViewGroup)v).AddView(Build(c, child));
            }
            return v;
        }

        static View Create(Context c, string tag)
        {
            switch (tag)
            {
                case "LinearLayout":
                    return new LinearLayout(c);
                case "RadioGroup":
                    return new RadioGroup(c);
                case "RelativeLayout":
                case "FrameLayout":
                case "ScrollView":
                    return new ViewGroup(c) { Kind = tag };
                case "TextView":
                    return new TextView(c);
                case "EditText":
                    return new EditText(c);
                case "Button":
                    return new Button(c);
                case "ImageView":
                    return new ImageView(c);
                case "CheckBox":
                    return new CheckBox(c);
                case "RadioButton":
                    return new RadioButton(c);
                case "ListView":
                    return new ListView(c);
                case "Spinner":
                    return new Spinner(c);
                case "SeekBar":
                    return new SeekBar(c);
                case "ProgressBar":
                    return new ProgressBar(c);
                case "ViewFlipper":
                    return new ViewFlipper(c);
                case "WebView":
                    return new Android.Webkit.WebView(c);
                case "com.google.android.gms.ads.AdView":
                    return new Android.Gms.Ads.AdView(c);
            }
            throw new InvalidOperationException("InflateException: no view class for <" + tag + ">");
        }

        static void Apply(View v, string name, string value)
        {
            var after = value.Substring(value.IndexOf('/') + 1);
            switch (name)
            {
                case "id":
                    v.IdName = after;
                    v.Id = Device.ResId("Id", after);
                    break;
                case "text":
                    ((TextView)v).Text = value;
                    break;
                case "hint":
                    ((TextView)v).Hint = value;
                    break;
                case "src":
                    ((ImageView)v).Image = after;
                    break;
                case "visibility":
                    v.Visibility = value == "gone" ? ViewStates.Gone : value == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
                    break;
                case "checked":
                    ((CompoundButton)v).Checked = value == "true";
                    break;
                case "enabled":
                    v.Enabled = value != "false";
                    break;
                case "max":
                    ((ProgressBar)v).Max = int.Parse(value);
                    break;
                case "progress":
                    ((ProgressBar)v).Progress = int.Parse(value);
                    break;
                // Any inputType value containing "Password" masks the text in Describe, so
                // "textPassword" and "numberPassword" both count.
                case "inputType":
                    ((TextView)v).Password = value.Contains("Password");
                    break;
            }
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
    }

    public interface IMenu
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
        ISubMenu AddSubMenu(int groupId, int itemId, int order, string title);
        void Clear();
    }

    public interface ISubMenu : IMenu
    {
    }

    public interface IContextMenu : IMenu
    {
        IContextMenu SetHeaderTitle(string title);
    }

    public interface IContextMenuContextMenuInfo
    {
    }

    // An options menu, sub-menu or context menu as the device shows it.
    public class Menu : ISubMenu, IContextMenu
    {
        internal readonly Activity Owner;
        internal readonly int FeatureId;
        readonly List<Item> items = new List<Item>();

        internal Menu(Activity owner, int featureId, string header)
        {
            Owner = owner;
            FeatureId = featureId;
            Header = header;
        }

        public string Header { get; private set; }
        public List<Item> Items => items.OrderBy(i => i.Order).ToList();

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var i = new Item { ItemId = itemId, Order = order, Title = title };
            items.Add(i);
            return i;
        }

        public ISubMenu AddSubMenu(int groupId, int itemId, int order, string title)
        {
            var i = (Item)Add(groupId, itemId, order, title);
            i.SubMenu = new Menu(Owner, FeatureId, title);
            return i.SubMenu;
        }

        public void Clear()
        {
            items.Clear();
        }

        public IContextMenu SetHeaderTitle(string title)
        {
            Header = title;
            return this;
        }

        public class Item : IMenuItem
        {
            public int ItemId { get; internal set; }
            public string Title { get; internal set; }
            public int Order { get; internal set; }
            public Menu SubMenu { get; internal set; }
        }
    }
}

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
    }
}

namespace Android.Widget
{
    using Android.Views;

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    public class Toast : Java.Lang.Object
    {
        string text;

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast { text = text };
        }

        public void Show()
        {
            Device.Print("toast: " + text);
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public Orientation Orientation { get; set; }
    }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context)
        {
        }
    }

    public class ViewFlipper : ViewGroup
    {
        public ViewFlipper(Context context) : base(context)
        {
        }

        /// <summary>
        /// Android wraps an index past the last child to the first child, and a negative index to
        /// the last child. This stub keeps any value as it is: an index past the end makes Current
        /// null, which hides every child, and a negative index throws when Current is read.
        /// </summary>
        public int DisplayedChild { get; set; }

        internal View Current => DisplayedChild < Children.Count ? Children[DisplayedChild] : null;

        public void ShowNext()
        {
            DisplayedChild = (DisplayedChild + 1) % Math.Max(1, Children.Count);
        }

        public void ShowPrevious()
        {
            DisplayedChild = (DisplayedChild + Children.Count - 1) % Math.Max(1, Children.Count);
        }

        internal override void Details(StringBuilder sb)
        {
            sb.Append(" page ").Append(DisplayedChild);
        }
    }

    public class TextView : View
    {
        string text = "";
        internal string Hint;
        internal bool Password;
        internal Color? TextColor;

        public TextView(Context context) : base(context)
        {
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public GravityFlags Gravity { get; set; }
        public PaintFlags PaintFlags { get; set; } = PaintFlags.AntiAlias;

        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs());
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs());
            }
        }

        public void SetTextColor(Color color)
        {
            TextColor = color;
        }

        internal override void Details(StringBuilder sb)
        {
            sb.Append(" \"").Append(Password ? new string('*', text.Length) : Device.OneLine(text)).Append('"');
            if (text == "" && Hint != null)
            {
                sb.Append(" hint=\"").Append(Hint).Append('"');
            }
            if (TextColor != null)
            {
                sb.Append(" color=").Append(TextColor);
            }
            if ((PaintFlags & PaintFlags.UnderlineText) != 0)
            {
                sb.Append(" underlined");
            }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public class CompoundButton : Button
    {
        bool isChecked;

        public CompoundButton(Context context) : base(context)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public bool Checked
        {
            get
            {
                return isChecked;
            }
            set
            {
                // This guard means setting the same state again raises no CheckedChange. It also
                // stops the recursion when siblings in a RadioGroup are unchecked below.
                if (isChecked == value)
                {
                    return;
                }
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs());
                var g = Parent as RadioGroup;
                if (value && this is RadioButton && g != null)
                {
                    foreach (var r in g.Children.OfType<RadioButton>().Where(r => r != this))
                    {
                        r.Checked = false;
                    }
                }
            }
        }

        public override bool PerformClick()
        {
            Checked = this is RadioButton || !Checked;
            return base.PerformClick();
        }

        internal override void Details(StringBuilder sb)
        {
            base.Details(sb);
            sb.Append(isChecked ? " [x]" : " [ ]");
        }

        public class CheckedChangeEventArgs : EventArgs
        {
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context)
        {
        }
    }

    public class ImageView : View
    {
        internal string Image;

        public ImageView(Context context) : base(context)
        {
        }

        public void SetImageResource(int resId)
        {
            Image = Device.ResName(resId) ?? "0x" + resId.ToString("x");
        }

        public void SetImageBitmap(Bitmap bm)
        {
            Image = bm?.ToString();
        }

        internal override void Details(StringBuilder sb)
        {
            if (Image != null)
            {
                sb.Append(" img=").Append(Image);
            }
        }
    }

    public class ProgressBar : View
    {
        int progress, max = 100;

        public ProgressBar(Context context) : base(context)
        {
        }

        public int Max
        {
            get { return max; }
            set { max = Math.Max(0, value); progress = Math.Min(progress, max); }
        }

        public int Progress
        {
            get { return progress; }
            set
            {
                value = Math.Max(0, Math.Min(max, value));
                if (value != progress)
                {
                    progress = value;
                    Changed();
                }
            }
        }

        internal virtual void Changed()
        {
        }

        internal override void Details(StringBuilder sb)
        {
            sb.Append(' ').Append(progress).Append('/').Append(max);
        }
    }

    public class SeekBar : ProgressBar
    {
        public SeekBar(Context context) : base(context)
        {
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        internal override void Changed()
        {
            ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(Progress));
        }

        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(int progress)
            {
                Progress = progress;
            }

            public int Progress { get; }
        }
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context)
        {
        }

        public BaseAdapter Adapter { get; set; }
        public event EventHandler<ItemClickEventArgs> ItemClick;

        internal void RaiseItemClick(View view, int position)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(view, position, Adapter.GetItemId(position)));
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(View view, int position, long id)
            {
                View = view;
                Position = position;
                Id = id;
            }

            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public class ListView : AdapterView
    {
        readonly List<View> rows = new List<View>();
        int first;

        public ListView(Context context) : base(context)
        {
        }

        // Rows come from the adapter each time the device looks at the list, reusing the
        // previous row views as Android's convertView.
        internal List<View> BuildRows()
        {
            int n = Adapter?.Count ?? 0;
            for (int i = 0; i < n; i++)
            {
                var v = Adapter.GetView(i, i < rows.Count ? rows[i] : null, this);
                v.Parent = this;
                if (i < rows.Count)
                {
                    rows[i] = v;
                }
                else
                {
                    rows.Add(v);
                }
            }
            rows.RemoveRange(n, rows.Count - n);
            return rows;
        }

        internal View Row(int position)
        {
            if (position < 0 || position >= rows.Count)
            {
                throw new ArgumentException("no row " + position);
            }
            return rows[position];
        }

        /// <summary>
        /// The pixel offset y is ignored, and negative positions leave the scroll unchanged. Only
        /// the first row index is kept, for Describe.
        /// </summary>
        public void SetSelectionFromTop(int position, int y)
        {
            if (position >= 0)
            {
                first = position;
            }
        }

        internal override void Details(StringBuilder sb)
        {
            sb.Append(" (").Append(rows.Count).Append(" rows").Append(first > 0 ? ", scrolled to row " + first : "").Append(')');
        }
    }

    public class Spinner : AdapterView
    {
        int selected;

        public Spinner(Context context) : base(context)
        {
        }

        public Java.Lang.Object SelectedItem => Adapter != null && selected < Adapter.Count ? Adapter.GetItem(selected) : null;

        internal void Select(int position)
        {
            if (Adapter == null || position < 0 || position >= Adapter.Count)
            {
                throw new ArgumentException("no item " + position);
            }
            selected = position;
        }

        internal override void Details(StringBuilder sb)
        {
            sb.Append(" \"").Append(SelectedItem).Append("\" (").Append(selected).Append(" of ").Append(Adapter?.Count ?? 0).Append(')');
        }
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        // Lists read their adapter whenever they are looked at, so there is nothing to redraw here.
        public void NotifyDataSetChanged()
        {
        }
    }

    public class ArrayAdapter : BaseAdapter
    {
        internal readonly List<object> Items = new List<object>();
        readonly Context context;
        readonly int layout;

        public ArrayAdapter(Context context, int textViewResourceId)
        {
            this.context = context;
            layout = textViewResourceId;
        }

        public override int Count => Items.Count;

        public void Add(Java.Lang.Object item)
        {
            Items.Add(item);
        }

        public void Clear()
        {
            Items.Clear();
        }

        public override Java.Lang.Object GetItem(int position)
        {
            var o = Items[position];
            return o as Java.Lang.Object ?? Java.Lang.Object.Wrap(o);
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A convertView from an earlier row is reused without inflating again. Android
            // requires the item layout to be a TextView; here any other view throws
            // InvalidCastException.
            var v = (TextView)(convertView ?? LayoutInflater.Build(context, layout));
            v.Text = Items[position]?.ToString();
            return v;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId)
        {
        }

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId)
        {
            Items.AddRange(objects.Cast<object>());
        }

        public void Add(T item)
        {
            Items.Add(item);
        }

        public new T GetItem(int position)
        {
            return (T)Items[position];
        }
    }
}
