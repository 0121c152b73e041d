/*
 * Lets a moderator pick a command from a spinner, fill in a target user name, text fields and four
 * numbers, and send them through Commands.SendModeratorCommand. OnCreate builds the screen, fills
 * the spinner with one ModeratorToolsItem per command and prefills the user name from the
 * launching intent. The submit handler reads the chosen item back out of the spinner to get its
 * command. It checks the required boxes, parses the numbers, and shows an alert instead of sending
 * when a check or parse fails.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Gms.Ads;
namespace HokmAndroid
{
    /// <summary>
    /// Pairs a display label with a command. It derives from Java.Lang.Object so instances can be
    /// stored in an Android ArrayAdapter and come back from Spinner.SelectedItem as the same
    /// managed type.
    /// </summary>
    class ModeratorToolsItem:Java.Lang.Object
    {
        /// <summary>
        /// Read by btnSubmit_Click after casting the selected spinner item; it is set once in the
        /// constructor.
        /// </summary>
        public ShareNameSpace.ModeratorCommand com;
        string name = "";
        public ModeratorToolsItem(string name,ShareNameSpace.ModeratorCommand c)
        {
            this.com = c;
            this.name = name;
        }
        /// <summary>
        /// ArrayAdapter shows each item's ToString(), so returning the label is what makes the
        /// spinner show text instead of a type name.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }
    [Activity(Label = "ابزار مدیران")]
    public class ModeratorToolsActivity:HokmActivity
    {
        /// <summary>
        /// These views are bound in OnCreate and stay null until it runs, so the click handler
        /// relies on OnCreate having finished.
        /// </summary>
        Button btnSubmit;
        EditText txtUserName;
        EditText txtMessage;
        EditText txtEllat;
        EditText txtMeghdar;
        EditText txtMinute;
        EditText txtHour;
        EditText txtDay;
        Spinner spnMCommand;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The layout must be inflated before any FindViewById call; earlier lookups would
            // return null.
            SetContentView(Resource.Layout.ModeratorTools);
            btnSubmit = FindViewById<Button>(Resource.Id.btnSubmitTools);
            txtUserName = FindViewById<EditText>(Resource.Id.txtToolsUserName);
            txtMessage = FindViewById<EditText>(Resource.Id.txtToolsMessage);
            txtEllat = FindViewById<EditText>(Resource.Id.txtToolsEllat);
            txtMeghdar = FindViewById<EditText>(Resource.Id.txtToolsMeghdar);
            txtMinute = FindViewById<EditText>(Resource.Id.txtToolsMinute);
            txtHour = FindViewById<EditText>(Resource.Id.txtToolsHour);
            txtDay = FindViewById<EditText>(Resource.Id.txtToolsDay);
            spnMCommand = FindViewById<Spinner>(Resource.Id.spnToolsMCommand);
            // Items appear in the spinner in the order they are added, so the first entry
            // (SendAlarm) is selected by default. Reordering these lines changes only what is
            // shown, not which command each label sends.
            ArrayAdapter adapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleSpinnerDropDownItem);
            adapter.Add(new ModeratorToolsItem("ارسال هشدار", ShareNameSpace.ModeratorCommand.SendAlarm));
            adapter.Add(new ModeratorToolsItem("اخراج از بازی", ShareNameSpace.ModeratorCommand.KickFromGame));
            adapter.Add(new ModeratorToolsItem("اخراج از چت باکس", ShareNameSpace.ModeratorCommand.KickFromChatRoom));
            adapter.Add(new ModeratorToolsItem("پاک کردن متن چت باکس", ShareNameSpace.ModeratorCommand.ClearChatBoxText));
            adapter.Add(new ModeratorToolsItem("مسدود کردن حساب کاربری", ShareNameSpace.ModeratorCommand.BanAccount));
            adapter.Add(new ModeratorToolsItem("تحریم از اتاق های گفتگو برای مدتی", ShareNameSpace.ModeratorCommand.BanFromChatBox));
            adapter.Add(new ModeratorToolsItem("تحریم شماره سریال", ShareNameSpace.ModeratorCommand.BanSerial));
            adapter.Add(new ModeratorToolsItem("تحریم آیپی", ShareNameSpace.ModeratorCommand.BanIp));
            adapter.Add(new ModeratorToolsItem("تحریم شماره سریال برای مدتی", ShareNameSpace.ModeratorCommand.BanSerialForATime));
            adapter.Add(new ModeratorToolsItem("تحریم حساب کاربری برای مدتی", ShareNameSpace.ModeratorCommand.BanAcountForATime));
            adapter.Add(new ModeratorToolsItem("تحریم از بازی کردن برای مدتی", ShareNameSpace.ModeratorCommand.BanPlayingForATime));
            adapter.Add(new ModeratorToolsItem("کسر امتیاز", ShareNameSpace.ModeratorCommand.DecreaseScore));
            adapter.Add(new ModeratorToolsItem("لغو مسدودیت حساب کاربری", ShareNameSpace.ModeratorCommand.CancelAcountBan));
            adapter.Add(new ModeratorToolsItem("لغو تحریم از اتاق های گفتگو", ShareNameSpace.ModeratorCommand.CancelChatBoxBan));
            adapter.Add(new ModeratorToolsItem("لغو تحریم شماره سریال", ShareNameSpace.ModeratorCommand.CancelSerialBan));
            adapter.Add(new ModeratorToolsItem("لغو تحریم آیپی", ShareNameSpace.ModeratorCommand.CancelIpBan));
            adapter.Add(new ModeratorToolsItem("لغو تحریم از بازی کردن", ShareNameSpace.ModeratorCommand.CancelPlayingGamaBan));
            adapter.Add(new ModeratorToolsItem("بستن چت باکس", ShareNameSpace.ModeratorCommand.ChangeChatBoxStates));
            adapter.Add(new ModeratorToolsItem("فرستادن روی مایک", ShareNameSpace.ModeratorCommand.GoOnMic));
            adapter.Add(new ModeratorToolsItem("به دست آوردن دیگر نام های کاربری از روی آیپی", ShareNameSpace.ModeratorCommand.GetUserNamesFromIP));
            adapter.Add(new ModeratorToolsItem("به دست آوردن دیگر نام های کاربری از روی سریال", ShareNameSpace.ModeratorCommand.GetUserNamesFromSerial));
            adapter.Add(new ModeratorToolsItem("امتیاز منفی", ShareNameSpace.ModeratorCommand.NegativeScore));
            adapter.Add(new ModeratorToolsItem("لیست محرومیت ها", ShareNameSpace.ModeratorCommand.GetBanStates));
            adapter.Add(new ModeratorToolsItem("لغو تحریم با کد", ShareNameSpace.ModeratorCommand.DeleteBanWithCode));
            adapter.Add(new ModeratorToolsItem("غیره 1", ShareNameSpace.ModeratorCommand.Other1));
            adapter.Add(new ModeratorToolsItem("غیره 2", ShareNameSpace.ModeratorCommand.Other2));
            adapter.Add(new ModeratorToolsItem("غیره 3", ShareNameSpace.ModeratorCommand.Other3));
            adapter.Add(new ModeratorToolsItem("تحریم از تماشا برای مدتی", ShareNameSpace.ModeratorCommand.BanWatch));
            spnMCommand.Adapter = adapter;
            // Prefills the target from the "username" extra put on the intent that opened this
            // screen. The moderator can still edit it.
            txtUserName.Text = Intent.GetStringExtra("username");
            btnSubmit.Click += btnSubmit_Click;
        }
        /// <summary>
        /// The message and txtEllat boxes may be left empty, but the user name and all four numeric
        /// boxes are required for every command. A command that needs no duration still needs, for
        /// example, "0" in each box.
        /// </summary>
        void btnSubmit_Click(object sender,EventArgs e)
        {
            // This only compares against the empty string, so a box holding just spaces passes
            // here. It then fails in int.Parse and is caught below.
            if (txtUserName.Text != "" &&  txtMeghdar.Text != "" && txtMinute.Text != "" && txtHour.Text != "" && txtDay.Text != "")
            {
                // The selected item is cast back to ModeratorToolsItem, which holds because every
                // entry added in OnCreate is one. The four numbers go as day, hour, minute, then
                // amount, so this order must match SendModeratorCommand. A box that holds no whole
                // number from 0 to 999999 (what the wire carries) gets an alert and nothing is sent.
                try
                {
                    // The arguments are evaluated left to right before the call. With Day "2" and
                    // Hour "x", the FormatException is raised while parsing the hour, so
                    // SendModeratorCommand is never entered.
                    Commands.SendModeratorCommand(((ModeratorToolsItem)spnMCommand.SelectedItem).com, txtUserName.Text, txtMessage.Text, txtEllat.Text, int.Parse(txtDay.Text), int.Parse(txtHour.Text), int.Parse(txtMinute.Text), int.Parse(txtMeghdar.Text));
                }
                catch (Exception ex) when (ex is FormatException || ex is OverflowException)
                {
                    // Only FormatException (for example "12.5") and OverflowException (for example
                    // "5000000000", beyond Int32) are caught here. Any other exception thrown
                    // inside SendModeratorCommand still propagates out of the handler.
                    UI.ShowAlertDialog("در جعبه های عددی عدد صحیح بنویسید");
                }
            }
            else
                UI.ShowAlertDialog("تمام موارد را تکمیل کنید");
        }
    }
}
