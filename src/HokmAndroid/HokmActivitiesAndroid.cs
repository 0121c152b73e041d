/*
 * Android screens for an online card-game client: a searchable list of online users with a
 * per-user action menu, a single personal chat, the list of personal chats, an RGB color picker, a
 * generic pick-from-list screen and a web view for profiles or pages. They share state through
 * static members of Hokm (the OnlineUsers, PersonalChatListAdapter and FriendsList collections)
 * and of UI (current activities, the notification manager). Actions on a user either go out
 * through Commands or open another screen with the user's name in the "username" intent extra. The
 * picker screens hand their choice back through SetResult, and the caller reads it in
 * OnActivityResult ("res" for a list index, "r", "g", "b" for a color).
 */
using System;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics.Drawables;
using Android.Graphics;
using ShareNameSpace;
using Android.Webkit;

namespace HokmAndroid
{
    /// <summary>
    /// Shows the shared Hokm.OnlineUsers adapter. It registers itself both as that adapter's parent
    /// and as UI.actOnlineUsers, and clears the parent link in OnDestroy.
    /// </summary>
    [Activity(Label = "لیست اعضای آنلاین", Icon = "@drawable/icon")]
    public class OnlineUsersActivity : HokmActivity
    {

        ListView lst;
        public Button btnRefresh;
        EditText txtSearch;


        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.OnlineUsers);
            this.lst = this.FindViewById<ListView>(Resource.Id.listView1);
            this.txtSearch = this.FindViewById<EditText>(Resource.Id.txtSearch);
            // The parent link is set before the adapter is attached. OnDestroy nulls it so the
            // long-lived shared adapter stops pointing at a destroyed screen.
            Hokm.OnlineUsers.parent = this;
            this.lst.Adapter = Hokm.OnlineUsers;
            this.btnRefresh = this.FindViewById<Button>(Resource.Id.btnRefresh);
            this.btnRefresh.Click += new EventHandler(OnlineUsersActivity_Click);
            this.txtSearch.AfterTextChanged += new EventHandler<Android.Text.AfterTextChangedEventArgs>(txtSearch_AfterTextChanged);
            UI.actOnlineUsers = this;
        }

        void txtSearch_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            // The search scrolls to a match instead of filtering the list. FindIndex takes the
            // first user whose lower-cased name contains the lower-cased text, e.g. "ali" against
            // [Sara, Alireza] gives 1, and that row is placed at the top. Empty text matches the
            // first row, and no match yields -1, which is passed on as is.
            int pos = Hokm.OnlineUsers.list.FindIndex(f => f.UserName.ToLower().Contains(this.txtSearch.Text.ToLower()));
            this.lst.SetSelectionFromTop(pos, 0);
        }

        void OnlineUsersActivity_Click(object sender, EventArgs e)
        {
            // The refresh button does not reload anything itself. It asks whether to watch an ad,
            // and only the confirm button calls RewardedAdClass.ShowIfAvailable. The "no" button
            // has no callback.
            UI.Ask("تبلیغ", "قبل از مشاهده ی لیست اعضای آنلاین یک تبلیغ زیبا مشاهده کنید", new UI.MessageDelegate(() => { RewardedAdClass.ShowIfAvailable(); }), null, "مشاهده کنیم", "نه");
        }


        /// <summary>
        /// OnMenuItemSelected gets only the chosen item, not the pressed row. So the row's Tag (the
        /// username) is saved here when the menu opens and read back when an item is picked.
        /// </summary>
        string OnCreateContextMenu_Tag;
        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            // Views without a Tag get none of these items, and only the base menu is built.
            if (v.Tag != null)
            {
                OnCreateContextMenu_Tag = v.Tag.ToString();
                menu.SetHeaderTitle(OnCreateContextMenu_Tag);
                menu.Add(0, (int)MenuItemId.ViewProfile, 0, "مشاهده پروفایل");
                menu.Add(0, (int)MenuItemId.AddToFriendList, 1, "افزودن به لیست دوستان");
                menu.Add(0, (int)MenuItemId.ReportInfraction, 2, "گزارش کاربر");
                menu.Add(0, (int)MenuItemId.SendOfflineMessageWithTag, 3, "ارسال پیام آفلاین");
                menu.Add(0, (int)MenuItemId.InviteToRoom, 4, "دعوت به اتاق");
                menu.Add(0, (int)MenuItemId.PersonalChat, 5, "گفتگوی خصوصی");
                menu.Add(0, (int)MenuItemId.AskWatchHerRoom, 6, "تماشای اتاقش");
                menu.Add(0, (int)MenuItemId.AddToBlackList, 7, "چشم پوشی");
                // The moderator item appears only when ShareFunctions.HaveAdminAccess allows it
                // for the current group number.
                if (ShareFunctions.HaveAdminAccess(Hokm.GroupNumber))
                    menu.Add(0, (int)MenuItemId.ModeratorTools, 7, "ابزار مدیریت");
            }
            base.OnCreateContextMenu(menu, v, menuInfo);

        }

        /// <summary>
        /// Every branch acts on the username saved in OnCreateContextMenu_Tag. It either sends a
        /// Commands request or opens another screen carrying the name in "username". This class has
        /// no OnActivityResult, so results from those screens are not read here, and the method
        /// returns false in every case.
        /// </summary>
        public override bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            base.OnMenuItemSelected(featureId, item);
            MenuItemId itemId = (MenuItemId)item.ItemId;
            switch (itemId)
            {
                case MenuItemId.PersonalChat:
                    // The second argument is a caller label passed on as the "where" argument of
                    // Hokm.IsVIP.
                    PersonalChatListActivity.CreateNewPersonalChat(OnCreateContextMenu_Tag, "OnlineUsers_PersonalChat");
                    break;
                case MenuItemId.ViewProfile:
                    Commands.AskProfile(OnCreateContextMenu_Tag);
                    break;
                case MenuItemId.InviteToRoom:
                    {
                        Intent i = new Intent(this, typeof(InviteToRoomActivity));
                        i.PutExtra("username", OnCreateContextMenu_Tag);
                        this.StartActivityForResult(i, Login.REQUEST_ALAKI);
                        break;
                    }
                case MenuItemId.AddToFriendList:
                    Commands.AddFriend(OnCreateContextMenu_Tag);
                    break;
                case MenuItemId.ReportInfraction:
                    {
                        Intent i = new Intent(this, typeof(InfractionReportActivity));
                        i.PutExtra("username", OnCreateContextMenu_Tag);
                        this.StartActivityForResult(i, Login.REQUEST_ALAKI);
                        break;
                    }
                case MenuItemId.SendOfflineMessageWithTag:
                    {
                        Intent i = new Intent(this, typeof(SendOfflineMessageActivity));
                        i.PutExtra("username", OnCreateContextMenu_Tag);
                        this.StartActivityForResult(i, Login.REQUEST_ALAKI);
                        break;
                    }
                case MenuItemId.ModeratorTools:
                    {
                        Intent i = new Intent(this, typeof(ModeratorToolsActivity));
                        i.PutExtra("username", OnCreateContextMenu_Tag);
                        this.StartActivityForResult(i, Login.REQUEST_ALAKI);
                        break;
                    }
                case MenuItemId.AskWatchHerRoom:
                    Commands.AskWatchUserRoom(OnCreateContextMenu_Tag);
                    break;
                case MenuItemId.AddToBlackList:
                    Commands.AddToBlackList(OnCreateContextMenu_Tag);
                    break;
            }

            return false;
        }



        protected override void OnDestroy()
        {
            Hokm.OnlineUsers.parent = null;
            base.OnDestroy();
        }

    }


    /// <summary>
    /// Opens an existing personal chat, looked up by the "username" extra in
    /// Hokm.PersonalChatListAdapter. Messages sent here go out through Commands and are also
    /// appended locally to that chat's list adapter.
    /// </summary>
    [Activity(Label = "گفتگوی خصوصی", Icon = "@drawable/icon")]
    public class PersonalChatActivity : HokmActivity
    {
        ListView lst;
        public string Username;
        PersonalChat pChat;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SetContentView(Resource.Layout.PersonalChat);
            this.lst = this.FindViewById<ListView>(Resource.Id.about_credits);
            this.Username = this.Intent.GetStringExtra("username");
            this.FindViewById<Button>(Resource.Id.btnSendPersonalMessage).Click += new EventHandler(btnSend_Click);
            this.FindViewById<Button>(Resource.Id.btnBuzz).Click += new EventHandler(btnBuzz_Click);

            // Contain returns the matching chat or null. When there is no chat, Finish is called
            // inside OnCreate, so Android skips OnResume and the null pChat is never touched
            // there.
            this.pChat = Hokm.PersonalChatListAdapter.Contain(this.Username);
            if (this.pChat != null)
            {
                this.lst.Adapter = this.pChat.chatlistadapter;
                base.Title = "گفتگوی خصوصی با " + this.Username;
            }
            else
            {
                this.Finish();
            }
        }


        /// <summary>
        /// The menu is cleared first so its items are not added a second time if Android calls this
        /// again.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            menu.Clear();
            menu.Add(0, (int)MenuItemId.AddToFriendList, 0, "اضافه کردن به لیست دوستان");
            menu.Add(0, (int)MenuItemId.InviteToRoom, 1, "دعوت به اتاق");
            menu.Add(0, (int)MenuItemId.ViewProfile, 2, "مشاهده پروفایل");
            menu.Add(0, (int)MenuItemId.AddToBlackList, 3, "چشم پوشی");
            menu.Add(0, (int)MenuItemId.AskWatchHerRoom, 3, "تماشای اتاقش");

            return true;
        }

        void btnBuzz_Click(object sender, EventArgs e)
        {
            // Both send actions do nothing while Hokm.tmrChatEnable is false, and the click is
            // ignored without any message. The local echo is added only after the send call.
            if (Hokm.tmrChatEnable)
            {
                Commands.SendPersonalMessage(this.Username, "Buzz!!", SettingActivity.stmyColor);
                pChat.chatlistadapter.AddItem(new BoxMessage(Hokm.NickName + ": Buzz!!", SettingActivity.stmyColorToAndroidColor, false));
                Sound.Play(Sound.HokmSound.Buzz);
            }
        }

        public override bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            base.OnMenuItemSelected(featureId, item);
            MenuItemId itemId = (MenuItemId)item.ItemId;
            switch (itemId)
            {
                case MenuItemId.AddToFriendList:
                    Commands.AddFriend(this.Username);
                    break;
                case MenuItemId.InviteToRoom:
                    {
                        Intent i = new Intent(this, typeof(InviteToRoomActivity));
                        i.PutExtra("username", this.Username);
                        this.StartActivityForResult(i, Login.REQUEST_ALAKI);
                        break;
                    }
                case MenuItemId.ViewProfile:
                    Commands.AskProfile(this.Username);
                    break;
                case MenuItemId.AddToBlackList:
                    Commands.AddToBlackList(this.Username);
                    break;
                case MenuItemId.AskWatchHerRoom:
                    Commands.AskWatchUserRoom(this.Username);
                    break;

            }

            return false;
        }



        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void OnResume()
        {
            // Opening or returning to the chat marks all of its messages as read.
            this.pChat.UnreadCount = 0;
            base.OnResume();
        }

        protected override void OnStop()
        {
            // Leaving the screen finishes it. Coming back always goes through OnCreate again and
            // looks the chat up afresh.
            this.Finish();
            base.OnStop();
        }


        private void btnSend_Click(object sender, EventArgs e)
        {
            EditText txtText = this.FindViewById<EditText>(Resource.Id.txtChatText);
            // Empty text is not sent. After a send, the box is cleared so the same text is not
            // sent twice.
            if (Hokm.tmrChatEnable && txtText.Text != "")
            {
                Commands.SendPersonalMessage(this.Username, txtText.Text, SettingActivity.stmyColor);
                pChat.chatlistadapter.AddItem(new BoxMessage(Hokm.NickName + ": " + txtText.Text, SettingActivity.stmyColorToAndroidColor, false));
                txtText.Text = "";
            }
        }
    }

    /// <summary>
    /// Lists all personal chats from the shared adapter, opens one on tap, and creates a new one
    /// from a typed or picked username. The friends list is requested through Commands on every
    /// OnCreate.
    /// </summary>
    [Activity(Label = "گفتگوی های خصوصی", Icon = "@drawable/icon")]
    public class PersonalChatListActivity : HokmActivity
    {

        ListView list;
        EditText txtUsername;
        /// <summary>
        /// Request code that lets OnActivityResult tell the friend-pick result apart from screens
        /// started with Login.REQUEST_ALAKI.
        /// </summary>
        private const int PICKFRIEND = 3;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.SetContentView(Resource.Layout.PersonalChatList);
            this.list = this.FindViewById<ListView>(Resource.Id.about_credits);
            this.list.Adapter = Hokm.PersonalChatListAdapter;
            this.list.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(list_ItemClick);
            this.FindViewById<Button>(Resource.Id.btnCreateNewPersonalChat).Click += new EventHandler(btnCreateNewPersonalChat_Click);

            Commands.AskFriendsList();
        }

        void list_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The tapped position is mapped back to the chat's username, which is passed to
            // PersonalChatActivity.
            string userName = Hokm.PersonalChatListAdapter.GetPersonalChatWithPosition(e.Position).Username;
            Intent i = new Intent(this, typeof(PersonalChatActivity));
            i.PutExtra("username", userName);
            this.StartActivityForResult(i, Login.REQUEST_ALAKI);

            //hide notification for this chat
            UI.notiManager.Cancel(userName.GetHashCode());
        }

        protected override void OnResume()
        {
            try
            {
                // Unread counts may have changed while a chat was open, so the list is redrawn on
                // every resume. A failure is shown in an alert instead of being thrown.
                Hokm.PersonalChatListAdapter.NotifyDataSetChanged();
            }
            catch (Exception exp)
            {
                UI.ShowAlertDialog("خطا\r\n" + exp.Message);
            }

            base.OnResume();
        }

        private void btnCreateNewPersonalChat_Click(object sender, EventArgs e)
        {
            // The VIP check runs here so non-VIP users never see the dialog. CreateNewPersonalChat
            // checks again, because it is also called from other screens.
            if (!Hokm.IsVIP("برای ایجاد گفتگوی خصوصی باید عضو ویژه باشید", "btnCreateNewPersonalChat_Click", false))
                return;

            AlertDialog.Builder dialogBuilder = new AlertDialog.Builder(this);

            LinearLayout lay = new LinearLayout(this);
            lay.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.WrapContent);
            lay.Orientation = Android.Widget.Orientation.Vertical;

            Button btnPickFriend = new Button(this);
            btnPickFriend.Text = "انتخاب از لیست دوستان";
            btnPickFriend.Click += (spd, epd) =>
                {
                    Intent i = new Intent(this, typeof(FriendListActivity));
                    i.PutExtra("pick", true);
                    this.StartActivityForResult(i, PersonalChatListActivity.PICKFRIEND);
                };

            // Kept in a field, not a local, because OnActivityResult writes the picked friend's
            // name into it after the dialog is already showing.
            this.txtUsername = new EditText(this);

            lay.AddView(this.txtUsername);
            lay.AddView(btnPickFriend);

            dialogBuilder.SetView(lay);

            dialogBuilder.SetTitle("نام کاربری را وارد کنید");
            // The typed name goes through CreateNewPersonalChat, which ignores empty input.
            dialogBuilder.SetPositiveButton("OK", (dlg, ev) =>
            {
                CreateNewPersonalChat(this.txtUsername.Text, "btnCreateNewPersonalChat2");
            });
            dialogBuilder.SetNegativeButton("Cancel", (dlg, ev) =>
            {
                //do nothing
            });
            dialogBuilder.Show();
        }

        /// <summary>
        /// Shared entry point for starting a chat from any screen. Null or empty names and non-VIP
        /// users stop early. A PersonalChat is added only when none exists for that name, so the
        /// list never gets duplicates, and then the chat screen opens.
        /// </summary>
        public static void CreateNewPersonalChat(string username, string where)
        {
            if (username == null || username == "")
                return;

            if (!Hokm.IsVIP("برای ایجاد گفتگوی خصوصی باید عضو ویژه باشید", where, false))
                return;

            if (Hokm.PersonalChatListAdapter.Contain(username) == null)
                Hokm.PersonalChatListAdapter.AddItem(new PersonalChat(username));

            // The static method has no activity of its own, so it uses UI.actLoginActivity as the
            // context for starting the chat screen.
            Intent i = new Intent(UI.actLoginActivity, typeof(PersonalChatActivity));
            i.PutExtra("username", username);
            UI.actLoginActivity.StartActivityForResult(i, Login.REQUEST_ALAKI);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // The friend picker returns a list index in "res" (default 0), and that index is
            // looked up in Hokm.FriendsList to fill the username box.
            if (resultCode == Result.Ok && requestCode == PersonalChatListActivity.PICKFRIEND)
            {
                var res = data.GetIntExtra("res", 0);
                this.txtUsername.Text = Hokm.FriendsList.GetItem(res).UserName;
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

    }

    /// <summary>
    /// Builds a color from three seek bars, shows it as a preview, and returns the channel values
    /// as "r", "g" and "b" when OK is pressed.
    /// </summary>
    [Activity(Label = "Pick Color")]
    public class PickColorActivity : HokmActivity
    {
        SeekBar sbRed, sbGreen, sbBlue;
        ImageView img;
        Button bntOK;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SetContentView(Resource.Layout.PickColor);

            this.sbRed = this.FindViewById<SeekBar>(Resource.Id.PickColor_SeekRed);
            this.sbGreen = this.FindViewById<SeekBar>(Resource.Id.PickColor_SeekGreen);
            this.sbBlue = this.FindViewById<SeekBar>(Resource.Id.PickColor_SeekBlue);

            this.img = this.FindViewById<ImageView>(Resource.Id.PickColor_Image);

            this.bntOK = this.FindViewById<Button>(Resource.Id.PickColor_btnOK);
            this.bntOK.Click += bntOK_Click;

            this.sbRed.ProgressChanged += sb_ProgressChanged;
            this.sbGreen.ProgressChanged += sb_ProgressChanged;
            this.sbBlue.ProgressChanged += sb_ProgressChanged;
        }

        protected override void OnResume()
        {
            // The bars start from the saved color each time the screen resumes. A change in
            // Progress raises ProgressChanged, which redraws the preview.
            this.sbRed.Progress = SettingActivity.stmyColor.R;
            this.sbGreen.Progress = SettingActivity.stmyColor.G;
            this.sbBlue.Progress = SettingActivity.stmyColor.B;

            base.OnResume();
        }

        private void sb_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            // A new 1×1 bitmap holding one pixel of the chosen color is shown as the preview.
            // Rgb565 keeps only 5, 6 and 5 bits per channel, so the preview is approximate, while
            // the returned values are the exact bar positions.
            Bitmap bm = Bitmap.CreateBitmap(1, 1, Bitmap.Config.Rgb565);
            bm.SetPixel(0, 0, Android.Graphics.Color.Rgb(this.sbRed.Progress, this.sbGreen.Progress, this.sbBlue.Progress));
            img.SetImageBitmap(bm);
        }



        private void bntOK_Click(object sender, EventArgs e)
        {
            // The caller gets the three raw Progress values under keys "r", "g" and "b", together
            // with Result.Ok.
            Intent entent = new Intent();
            entent.PutExtra("r", this.sbRed.Progress);
            entent.PutExtra("g", this.sbGreen.Progress);
            entent.PutExtra("b", this.sbBlue.Progress);
            this.SetResult(Result.Ok, entent);
            this.Finish();
        }

    }


    /// <summary>
    /// Generic chooser: the caller passes a string array in "lst" and an optional "title". Back
    /// returns Canceled, and a tap returns Ok with the tapped index in "res".
    /// </summary>
    [Activity(Label = "انتخاب کنید", Icon = "@drawable/icon")]
    public class PickFromListActivity : ListActivity, IHokmActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            string[] lst = this.Intent.GetStringArrayExtra("lst");
            // Without a "title" extra, the fixed default title is used.
            this.Title = this.Intent.GetStringExtra("title") ?? "انتخاب کنید";

            ListAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, lst);
        }

        public override void OnBackPressed()
        {
            this.SetResult(Result.Canceled);
            base.OnBackPressed();
        }

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            Intent i = new Intent();
            // The index is returned, not the text, so the caller maps it back to its own array.
            i.PutExtra("res", position);
            this.SetResult(Result.Ok, i);
            this.Finish();
            base.OnListItemClick(l, v, position, id);
        }

        /// <summary>
        /// ListActivity cannot also derive from HokmActivity, so IHokmActivity is implemented here
        /// directly. Each instance takes the current shared counter value and then increments it,
        /// so each new instance gets the next number.
        /// </summary>
        private int _Code = HokmActivity.CodeCounter++;
        public int Code
        {
            get { return _Code; }
            set { _Code = value; }
        }

    }




    /// <summary>
    /// Shows either HTML text from the "profile" extra or the page at the "url" extra in a WebView.
    /// </summary>
    [Activity(Label = "مرورگر حکم آنلاین", Icon = "@drawable/icon")]
    public class ProfileActivity : HokmActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SetContentView(Resource.Layout.Profile);

            string profile = this.Intent.GetStringExtra("profile");
            string url = this.Intent.GetStringExtra("url");
            WebView wv = this.FindViewById<WebView>(Resource.Id.txtProfile);
            
            if (profile != null && profile != "")
            {
                // The profile text is loaded as base64 data, so any letter, '%' or '#' shows as
                // written. If a url is also given, the page load that follows replaces it.
                wv.LoadData(System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(profile)), "text/html; charset=utf-8", "base64");
            }
            
            if (url != null && url != "")
            {
                // With a WebViewClient set, links and redirects load inside this WebView instead
                // of being handed to an external browser.
                wv.SetWebViewClient(new WebViewClient());
                wv.LoadUrl(url);
            }
        }

    }


}
