/*
 * Shows and edits the user settings and keeps each one in two places: the private shared
 * preferences file "hokm" and a static field or Sound property that the rest of the app reads.
 * Every control handler writes its new value to the preferences, commits, and updates the matching
 * static. InitializeSetting reads the same keys back, with defaults, into those statics, so the
 * key constants here serve both sides. The text color can be chosen only by VIP users, through
 * PickColorActivity, and is stored as an ARGB integer.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Content;
using Android.Widget;

using System.Drawing;

namespace HokmAndroid
{
    [Activity(Label = "تنظیمات",
                Icon = "@drawable/icon")]
    public class SettingActivity : HokmActivity, IHokmActivity
    {
        /// <summary>
        /// Parallel lists: the name at index i in lstColors matches the ARGB code at index i in
        /// lstColorCodes, so entries are added in pairs.
        /// </summary>
        List<string> lstColors;
        List<int> lstColorCodes;

        CheckBox chkPlaySound;

        Button btnPickColor;

        CheckBox chkDisablePV;
        CheckBox chkDeclineJoin;
        EditText txtDeclineJoinMSG;


        CheckBox chkVibration;

        /// <summary>
        /// Request code that OnActivityResult checks to tell a color pick apart from other results.
        /// </summary>
        const int REQUEST_PICKCOLOR = 120;

        // any global setting should be defined here
        public const string PlaySound = "psound";
        public const string Vibration = "vibration";
        public const string TextColor = "textcolor";
        public const string DeclineJoin = "declinejoin";
        public const string DeclineMessage = "declinemessage";
        public const string DisablePV = "disablepv";

        /// <summary>
        /// Static copies of the stored settings. These initializers hold until InitializeSetting
        /// loads the preferences, and the defaults passed there repeat them.
        /// </summary>
        public static Color stmyColor = Color.Black;
        public static bool stDeclineJoin = false;
        public static string stDeclineMessage = "بازی نمی کنم. تشکر";
        public static bool stDisablePV = false;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.Setting);

            chkPlaySound = FindViewById<CheckBox>(Resource.Id.chkPlaySound);

            btnPickColor = FindViewById<Button>(Resource.Id.btnPickColor);

                        chkDisablePV = FindViewById<CheckBox>(Resource.Id.chkDisablePV);
                        chkDeclineJoin = FindViewById<CheckBox>(Resource.Id.chkDeclineJoin);
                        txtDeclineJoinMSG = FindViewById<EditText>(Resource.Id.txtDeclineJoinMSG);

            chkVibration = FindViewById<CheckBox>(Resource.Id.chkVibration);

            // events
            chkPlaySound.CheckedChange += new EventHandler<CompoundButton.CheckedChangeEventArgs>(chkPlaySound_CheckedChange);
            chkVibration.CheckedChange += new EventHandler<CompoundButton.CheckedChangeEventArgs>(chkVibration_CheckedChange);

            btnPickColor.Click += new EventHandler(btnPickColor_Click);

            chkDisablePV.CheckedChange += new EventHandler<CompoundButton.CheckedChangeEventArgs>(chkDisablePV_CheckedChange);
            chkDeclineJoin.CheckedChange += new EventHandler<CompoundButton.CheckedChangeEventArgs>(chkDeclineJoin_CheckedChange);
            // Handlers are attached before the initial values are assigned. Setting the message
            // text below therefore raises TextChanged, which writes the same message back to the
            // preferences.
            txtDeclineJoinMSG.TextChanged += new EventHandler<Android.Text.TextChangedEventArgs>(txtDeclineJoinMSG_TextChanged);

            // init values
            chkPlaySound.Checked = Sound.Enable;
            chkVibration.Checked = Sound.EnableVibration;
            chkDisablePV.Checked = stDisablePV;
            chkDeclineJoin.Checked = stDeclineJoin;
            txtDeclineJoinMSG.Text = stDeclineMessage;
            

            lstColors = new List<string>();
            lstColorCodes = new List<int>();

            // Each color contributes its name and its ToArgb value; for example, Red gives -65536
            // (0xFFFF0000) because an alpha of 255 sets the sign bit.
            lstColors.Add(Color.White.Name); lstColorCodes.Add(Color.White.ToArgb());
            lstColors.Add(Color.Black.Name); lstColorCodes.Add(Color.Black.ToArgb());
            
            lstColors.Add(Color.Red.Name); lstColorCodes.Add(Color.Red.ToArgb());
            lstColors.Add(Color.DarkRed.Name); lstColorCodes.Add(Color.DarkRed.ToArgb());
            lstColors.Add(Color.Brown.Name); lstColorCodes.Add(Color.Brown.ToArgb());
            lstColors.Add(Color.IndianRed.Name); lstColorCodes.Add(Color.IndianRed.ToArgb());
            lstColors.Add(Color.MistyRose.Name); lstColorCodes.Add(Color.MistyRose.ToArgb());
            lstColors.Add(Color.Silver.Name); lstColorCodes.Add(Color.Silver.ToArgb());
            
            lstColors.Add(Color.OrangeRed.Name); lstColorCodes.Add(Color.OrangeRed.ToArgb());
            lstColors.Add(Color.Orange.Name); lstColorCodes.Add(Color.Orange.ToArgb());
            lstColors.Add(Color.Chocolate.Name); lstColorCodes.Add(Color.Chocolate.ToArgb());
            lstColors.Add(Color.Gold.Name); lstColorCodes.Add(Color.Gold.ToArgb());
            lstColors.Add(Color.Khaki.Name); lstColorCodes.Add(Color.Khaki.ToArgb());
            lstColors.Add(Color.Olive.Name); lstColorCodes.Add(Color.Olive.ToArgb());
            
            lstColors.Add(Color.YellowGreen.Name); lstColorCodes.Add(Color.YellowGreen.ToArgb());
            lstColors.Add(Color.LimeGreen.Name); lstColorCodes.Add(Color.LimeGreen.ToArgb());
            lstColors.Add(Color.DarkGreen.Name); lstColorCodes.Add(Color.DarkGreen.ToArgb());
            lstColors.Add(Color.Lime.Name); lstColorCodes.Add(Color.Lime.ToArgb());
            lstColors.Add(Color.Aquamarine.Name); lstColorCodes.Add(Color.Aquamarine.ToArgb());
            lstColors.Add(Color.DeepSkyBlue.Name); lstColorCodes.Add(Color.DeepSkyBlue.ToArgb());
            
            lstColors.Add(Color.Blue.Name); lstColorCodes.Add(Color.Blue.ToArgb());
            lstColors.Add(Color.SlateBlue.Name); lstColorCodes.Add(Color.SlateBlue.ToArgb());
            lstColors.Add(Color.Violet.Name); lstColorCodes.Add(Color.Violet.ToArgb());
            lstColors.Add(Color.Magenta.Name); lstColorCodes.Add(Color.Magenta.ToArgb());
            
            lstColors.Add(Color.Silver.Name); lstColorCodes.Add(Color.Silver.ToArgb());
            lstColors.Add(Color.Crimson.Name); lstColorCodes.Add(Color.Crimson.ToArgb());
        }

        void chkVibration_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Edits the same "hokm" file that InitializeSetting reads. Commit writes
            // synchronously, and the Sound flag changes at once even if that write fails.
            ISharedPreferencesEditor editor = GetSharedPreferences("hokm", FileCreationMode.Private).Edit();
            editor.PutBoolean(Vibration, chkVibration.Checked);
            Sound.EnableVibration = chkVibration.Checked;
            editor.Commit();
        }

        /// <summary>
        /// Runs on every edit of the text, so each keystroke writes and commits the whole current
        /// message.
        /// </summary>
        void txtDeclineJoinMSG_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            ISharedPreferencesEditor editor = GetSharedPreferences("hokm", FileCreationMode.Private).Edit();
            editor.PutString(DeclineMessage, txtDeclineJoinMSG.Text);
            editor.Commit();

            stDeclineMessage = txtDeclineJoinMSG.Text;
        }

        void chkDeclineJoin_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            ISharedPreferencesEditor editor = GetSharedPreferences("hokm", FileCreationMode.Private).Edit();
            editor.PutBoolean(DeclineJoin, chkDeclineJoin.Checked);
            stDeclineJoin = chkDeclineJoin.Checked;
            editor.Commit();
        }

        void chkDisablePV_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            ISharedPreferencesEditor editor = GetSharedPreferences("hokm", FileCreationMode.Private).Edit();
            editor.PutBoolean(DisablePV, chkDisablePV.Checked);
            stDisablePV = chkDisablePV.Checked;
            editor.Commit();
        }

        void btnPickColor_Click(object sender, EventArgs e)
        {
            // Returns before opening the picker when Hokm.IsVIP reports false, so only VIP users
            // reach PickColorActivity.
            if (!Hokm.IsVIP("برای انتخاب رنگ متن باید عضو ویژه باشید", "btnPickColor_Click", false))
                return;

            Intent intent = new Intent(this, typeof(PickColorActivity));
            StartActivityForResult(intent, REQUEST_PICKCOLOR);
        }

            protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
            {
                if (resultCode == Result.Ok && requestCode == REQUEST_PICKCOLOR)
                {
                    // The picker returns separate r, g and b extras, and a missing one reads as 0.
                    int R = data.GetIntExtra("r", 0);
                    int G = data.GetIntExtra("g", 0);
                    int B = data.GetIntExtra("b", 0);

                    // The three-argument FromArgb sets alpha to 255. For example, r=0, g=128, b=0
                    // gives 0xFF008000, which InitializeSetting turns back into the same ARGB
                    // value with the one-argument FromArgb.
                    stmyColor = Color.FromArgb(R, G, B);

                    ISharedPreferencesEditor editor = GetSharedPreferences("hokm", FileCreationMode.Private).Edit();

                    editor.PutInt(TextColor, stmyColor.ToArgb());
                    editor.Commit();
                }

                // Called for every result, so results for other request codes still reach the base
                // activity.
                base.OnActivityResult(requestCode, resultCode, data);
            }

        void chkPlaySound_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            ISharedPreferencesEditor editor = GetSharedPreferences("hokm", FileCreationMode.Private).Edit();
            editor.PutBoolean(PlaySound, chkPlaySound.Checked);
            Sound.Enable = chkPlaySound.Checked;
            editor.Commit();
        }

        public static Android.Graphics.Color stmyColorToAndroidColor
        {
            get
            {
                // Copies only red, green and blue, and Android's Rgb makes the result fully
                // opaque, so the alpha of stmyColor is ignored.
                return Android.Graphics.Color.Rgb(stmyColor.R, stmyColor.G, stmyColor.B);
            }
        }

        internal static void InitializeSetting()
        {
            // Reads through the login activity, so UI.actLoginActivity must be set. If no
            // preferences come back, the static defaults above stay in place.
            ISharedPreferences prefs = UI.actLoginActivity.GetSharedPreferences("hokm", FileCreationMode.Private);
            if (prefs == null)
                return;

            Sound.Enable = prefs.GetBoolean(PlaySound, true);
            Sound.EnableVibration = prefs.GetBoolean(Vibration, true);
            // Stored as one ARGB int. The default is Black's code, so a missing key yields Black.
            stmyColor = Color.FromArgb(prefs.GetInt(TextColor, Color.Black.ToArgb()));
            stDeclineJoin = prefs.GetBoolean(DeclineJoin, false);
            stDeclineMessage = prefs.GetString(DeclineMessage, "بازی نمی کنم. تشکر");
            stDisablePV = prefs.GetBoolean(DisablePV, false);
        }

        /// <summary>
        /// Each instance takes the current CodeCounter value when constructed, and the
        /// post-increment advances the counter, so activities created one after another get
        /// consecutive codes, such as 5 then 6.
        /// </summary>
        int _Code = CodeCounter++;
        public int Code { get { return _Code; } set { _Code = value; } }
    }
}
