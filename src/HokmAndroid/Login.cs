/*
 * Runs every main screen of the app inside one activity by swapping layouts instead of starting
 * new activities. Hokm.CurrentLayout selects the Login, RoomList, RoomStartGame or GameStarted
 * layout. The SetContentView override records that layout, stops the room-list timer and calls
 * IntilizeComponents to bind the new views and attach their handlers. The options menu, the
 * context menus and the back button all branch on the same CurrentLayout, and user actions are
 * forwarded to Commands. Child activities report back through OnActivityResult. Startup is
 * two-step: OnCreate launches GetPermissionActivity, and only its Ok result reads the device id
 * and runs Hokm.Intialize once. Card codes such as a suit letter followed by a rank are turned
 * into drawable ids by GetResourceIdByResourceName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Telephony;
using ShareNameSpace;
using System.IO;
using Android.Content.PM;
using Android.Net;
using Android.Gms.Ads;
using Android.Gms.Ads.Purchase;

namespace HokmAndroid
{
    [Activity(Label = "حکم آنلاین", MainLauncher = true, Icon = "@drawable/icon")]
    public class Login : HokmActivity
    {
        /// <summary>
        /// Created in OnCreate before any layout is bound. A load is requested only while the
        /// GameStarted layout is bound, only for non-VIP groups, and only when no ad is loaded or
        /// loading.
        /// </summary>
        public InterstitialAd InterstitialAd;
        public Button btnSignUp;
        public Button btnLogin;
        public Button btnForgotPassword;
        public Button btnCreateRoom;
        public Button btnRefreshRoomList;
        public Button btnOpenMenu;
        public Button btnInviteToRoom;
        public Button btnChangeReadyState;
        public Button btnLeaveRoomStartGame;
        public Button btnGoUp;
        public Button btnGoDown;
        /// <summary>
        /// Seat buttons of the RoomStartGame layout, indexed by absolute seat 0–3. SetRoomRules
        /// fills them, and each Tag holds that seat's username for the context menu.
        /// </summary>
        public Button btnUser0;
        public Button btnUser1;
        public Button btnUser2;
        public Button btnUser3;
        public Button btnEditRoomRules;
        public Button btnRoomChat;
        public Button btnRoomChatBack;
        public Button btnSend;
        public CheckBox chkSavePassword;
        public CheckBox chkRoomFull;
        public ListView lstRoomList;
        public ListView lstGameChat;
        public ImageView imgTag0;
        public ImageView imgTag1;
        public ImageView imgTag2;
        public ImageView imgTag3;
        public ImageView imgHokm;
        /// <summary>
        /// The card each seat has put down, placed by relative position from Hokm.TurnNesbi, so
        /// imgCard0 is always this player's own played card.
        /// </summary>
        public ImageView imgCard0;
        public ImageView imgCard1;
        public ImageView imgCard2;
        public ImageView imgCard3;
        /// <summary>
        /// Up to thirteen hand slots, collected in order into MyCards. All of them share
        /// pcrCard1_Click, which reads the card code from the tapped slot's Tag.
        /// </summary>
        public ImageView pcrCard1;
        public ImageView pcrCard2;
        public ImageView pcrCard3;
        public ImageView pcrCard4;
        public ImageView pcrCard5;
        public ImageView pcrCard6;
        public ImageView pcrCard7;
        public ImageView pcrCard8;
        public ImageView pcrCard9;
        public ImageView pcrCard10;
        public ImageView pcrCard11;
        public ImageView pcrCard12;
        public ImageView pcrCard13;
        public ImageView imgUser0;
        public ImageView imgUser1;
        public ImageView imgUser2;
        public ImageView imgUser3;

        public EditText txtMessage;
        public EditText txtUserName;
        public EditText txtPassword;
        public TextView lblStartGameRoomName;
        public TextView lblStartGameHostName;
        public TextView lblStartGameLevelLimit;
        public TextView lblRoomScores;
        /// <summary>
        /// Rule icons of the waiting room, written only by SetRoomRules; they are private because
        /// nothing outside this class sets them.
        /// </summary>
        ImageView rimgAndroid;
        ImageView rimgCoat;
        ImageView rimgDastCount;
        ImageView rimgEmotion;
        ImageView rimgEnableChat;
        ImageView rimgFriendsOnly;
        ImageView rimgInviteOnly;
        ImageView rimgReturnTime;
        ImageView rimgSaresNares;
        ImageView rimgSlure;
        ImageView rimgSuper;
        ImageView rimgTime;
        ImageView rimgWatch;
        ImageView rimgWithOutMessenger;
        ImageView rimgWithOutTurn;
        /// <summary>
        /// Seat labels of the game screen in rotated order: lblUser0 is this player and the next
        /// labels follow the seats after them. Each Tag holds the username used by the context
        /// menu.
        /// </summary>
        public TextView lblUser0;
        public TextView lblUser1;
        public TextView lblUser2;
        public TextView lblUser3;
        public ProgressBar prgReturnTimer;

        /// <summary>
        /// Username of the seat whose context menu was opened last. lblUser0_Click, btnUser0_Click
        /// and OnCreateContextMenu write it, and the ViewProfile, AddToFriendList,
        /// ReportInfraction, SendOfflineMessageWithTag, KickFromRoom, ModeratorTools and
        /// AddToBlackList items read it; it is null when the opened view had no Tag.
        /// </summary>
        string OnCreateContextMenu_Tag;

        /// <summary>
        /// Request codes that OnActivityResult uses to tell which child activity returned, so each
        /// must stay distinct from the others and from REQUEST_ALAKI.
        /// </summary>
        const int REQUEST_CREATETOOM = 1;
        const int REQUEST_EDITROOMRULES = 2;
        const int REQUEST_CHATBOXLIST = 3;
        const int REQUEST_BLACKLIST = 4;
        const int REQUEST_PERMISSION = 5;

        /// <summary>
        /// Public code for child activities whose result this class ignores; OnActivityResult has
        /// no branch for 100, so nothing happens when they return.
        /// </summary>
        public const int REQUEST_ALAKI = 100;

        /// <summary>
        /// The hand slots pcrCard1 to pcrCard13 in display order. ShowMyCards fills them from index
        /// 0, so a hand of n cards uses slots 0 to n-1. The list is rebuilt every time the
        /// GameStarted layout is bound.
        /// </summary>
        public List<ImageView> MyCards;
        /// <summary>
        /// Found in both room layouts. Child 1 is the page reached through btnRoomChat;
        /// OnBackPressed checks DisplayedChild == 1 to step back from it before doing anything
        /// else.
        /// </summary>
        public ViewFlipper vfStartGame;
        /// <summary>
        /// Ordering matters here. The ad object is created before SetContentView because the
        /// override calls IntilizeComponents, and the GameStarted branch queries InterstitialAd.
        /// SetContentView uses Hokm.CurrentLayout, so a recreated activity rebinds whichever screen
        /// was last shown. The login activity is then registered with UI, and the permission
        /// activity is started; its result drives first-time initialization.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            InterstitialAd = new InterstitialAd(this);
            InterstitialAd.AdUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
			SetContentView(Hokm.CurrentLayout);
			UI.actLoginActivity = this;
            Intent t = new Intent(this, typeof(GetPermissionActivity));
            StartActivityForResult(t, REQUEST_PERMISSION);
        }
        protected override void OnPause()
        {
            base.OnPause();
        }
        /// <summary>
        /// Calls UI.StartReturnNotification only when the game screen is bound, this activity is
        /// UI.activeActivity (compared by Code), and the user is playing rather than watching.
        /// OnStart calls UI.StopReturnNotification, so coming back to the foreground undoes it.
        /// </summary>
        protected override void OnStop()
        {
            if (Hokm.CurrentLayout == Resource.Layout.GameStarted && UI.activeActivity.Code == UI.actLoginActivity.Code)
            {
                if (!Hokm.IsWatching)
                    UI.StartReturnNotification();
            }

            base.OnStop();
        }
        protected override void OnDestroy()
        {
            // Starts Hokm.tmrDestroy on the way out. OnStart stops the same timer, so a restart
            // that arrives in time cancels it.
            Hokm.tmrDestroy.Start();
            base.OnDestroy();
        }
        /// <summary>
        /// The back key depends on the layout. On either room screen, the chat page is closed first
        /// and nothing else happens. In a game, a player gets UI.Ask with a delegate that calls
        /// Commands.LeaveRoom and an empty one for the second button, while a watcher leaves at
        /// once. In the waiting room the player leaves directly, and in the room list
        /// Network.DisconnectedFromServer is called. Only the Login layout reaches the default back
        /// behaviour; any other layout ignores the key.
        /// </summary>
        public override void OnBackPressed()
        {
            if (Hokm.CurrentLayout == Resource.Layout.GameStarted)
            {
                if (vfStartGame != null && vfStartGame.DisplayedChild == 1)
                {
                    btnRoomChatBack_Click(null,null);
                    return;
                }
                if (!Hokm.IsWatching)
                    UI.Ask("ترک بازی", "ترک بازی 20 امتیاز منفی دارد. آیا می خواهید بازی را ترک کنید؟",
                    new UI.MessageDelegate(delegate()
                    {
                        Commands.LeaveRoom();
                    }), delegate()
                    {
                    }, "بله", "خیر");
                else
                    Commands.LeaveRoom();
            }
            else if (Hokm.CurrentLayout == Resource.Layout.RoomStartGame)
            {
                if (vfStartGame != null && vfStartGame.DisplayedChild == 1)
                {
                    btnRoomChatBack_Click(null, null);
                    return;
                }
                Commands.LeaveRoom();
            }
            else if (Hokm.CurrentLayout == Resource.Layout.RoomList)
            {
                Network.DisconnectedFromServer(null);
            }
            else if (Hokm.CurrentLayout==Resource.Layout.Login)
            {
                base.OnBackPressed();
            }
        }
        protected override void OnStart()
        {
            // The return notification is cleared and the online timer is restarted whenever the
            // activity becomes visible. tmrDestroy is stopped so a pending teardown started in
            // OnDestroy does not run.
            UI.StopReturnNotification();
            Hokm.tmrOnline.Start();
            Hokm.tmrDestroy.Stop();
            base.OnStart();
        }

        #region Options Menu

        /// <summary>
        /// Builds the menu from nothing on each call (menu.Clear), because OnPrepareOptionsMenu
        /// calls it before every display. The items therefore always match the layout bound at that
        /// moment. The third argument of Add is the sort order.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            menu.Clear();
            if (Hokm.CurrentLayout != Resource.Layout.Login)
                menu.Add(0, (int)MenuItemId.MyProfile, 0, "پروفایل من");
            
            // Game actions appear only on the game screen. The waiting-room branch adds nothing of
            // its own; it gets only the shared items below.
            if (Hokm.CurrentLayout == Resource.Layout.GameStarted)
            {
                menu.Add(0, (int)MenuItemId.TuRaftaneDast, 1, "تو رفتن دست");
                menu.Add(0, (int)MenuItemId.ReportSlur, 2, "گرفتن تقلب");
                menu.Add(0, (int)MenuItemId.AskPasNeshastan, 3, "پس نشستن");
                menu.Add(0, (int)MenuItemId.AskFinishGame, 4, "درخواست پایان بازی");
            }
            else if (Hokm.CurrentLayout == Resource.Layout.RoomStartGame)
            {

            }
            else if (Hokm.CurrentLayout == Resource.Layout.RoomList)
            {
                menu.Add(0, (int)MenuItemId.ShowAllMyOfflineMessages, 6, "نمایش همه ی پیام های آفلاین من");
                menu.Add(0, (int)MenuItemId.SendOfflineMessage, 6, "ارسال پیام آفلاین"); 
                menu.Add(0, (int)MenuItemId.ChatRoom, 7, "اتاق های گفتگو");
                menu.Add(0, (int)MenuItemId.FreeLazem, 7, "دریافت جایزه");
            }
            // Friend, online-user, private-chat and block lists are offered both in the lobby and
            // in the waiting room, but not during a game.
            if (Hokm.CurrentLayout == Resource.Layout.RoomList || Hokm.CurrentLayout == Resource.Layout.RoomStartGame)
            {
                menu.Add(0, (int)MenuItemId.FriendList, 5, "لیست دوستان");
                menu.Add(0, (int)MenuItemId.OnlineUsersList, 8, "لیست اعضای آنلاین");
                menu.Add(0, (int)MenuItemId.PersonalChatList, 9, "لیست گفتگوهای خصوصی");
                menu.Add(0, (int)MenuItemId.BlackList, 10, "لیست چشم پوشی");
            }

            // Settings is offered on every layout, including Login. The Options sub-menu is added
            // on every layout except the game screen.
            menu.Add(0, (int)MenuItemId.Setting, 15, "تنظیمات");
            if (Hokm.CurrentLayout != Resource.Layout.GameStarted)
            {
                ISubMenu subMenu = menu.AddSubMenu(0, (int)MenuItemId.SubMenu, 16, "گزینه ها");
                subMenu.Add(0, (int)MenuItemId.EditProfile, 17, "ویرایش پروفایل");
                subMenu.Add(0, (int)MenuItemId.BuyPincode, 18, "عضویت ویژه");
                subMenu.Add(0, (int)MenuItemId.HelpToVIP, 18, "راهنمای عضویت ویژه");
                subMenu.Add(0, (int)MenuItemId.Ticket, 19, "ارسال تیکت پشتیبانی");
                subMenu.Add(0, (int)MenuItemId.ContactUs, 20, "تماس با حکم آنلاین");
                subMenu.Add(0, (int)MenuItemId.SocialNetworks, 21, "حکم آنلاین در شبکه های اجتماعی");
                subMenu.Add(0, (int)MenuItemId.Forum, 22, "انجمن حکم آنلاین");
                subMenu.Add(0, (int)MenuItemId.Statistics, 23, "آمار بازیکنان");
                subMenu.Add(0, (int)MenuItemId.SeassinLeague, 24, "لیگ فصلی");
                subMenu.Add(0, (int)MenuItemId.Rules, 25, "قوانین");
                subMenu.Add(0, (int)MenuItemId.Help, 26, "راهنما");
                subMenu.Add(0, (int)MenuItemId.About, 27, "درباره ما");
                subMenu.Add(0, (int)MenuItemId.HokmSite, 28, "سایت حکم آنلاین");
            }
           
            return true;
        }
        /// <summary>
        /// Layouts change inside this one activity, so the menu built once would go stale.
        /// Rebuilding it here on every preparation keeps it in step with Hokm.CurrentLayout.
        /// </summary>
        public override bool OnPrepareOptionsMenu (IMenu menu)
        {
            OnCreateOptionsMenu (menu);
            return base.OnPrepareOptionsMenu (menu);
        }
        /// <summary>
        /// Only Result.Ok is acted on. If the permission activity returns anything else, the device
        /// id is not read and Hokm.Intialize is not run.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok)
            {
                if (requestCode == REQUEST_CREATETOOM)
                {
                    // The child activity returns the room as a byte array under "shroom" inside
                    // the bundle extra "b". ShareRoom.ReadRoom deserializes it from a MemoryStream
                    // before it is sent with Commands.CreateRoom.
                    Commands.CreateRoom(ShareRoom.ReadRoom(
                        new MemoryStream(
                            data.GetBundleExtra("b").GetByteArray("shroom"))
                        ));
                }
                else if (requestCode == REQUEST_EDITROOMRULES)
                {
                    // Same bundle layout as room creation, but the deserialized room is sent as a
                    // rule edit for the current room.
                    Commands.EditRoomRules(ShareRoom.ReadRoom(
                        new MemoryStream(
                            data.GetBundleExtra("b").GetByteArray("shroom"))
                        ));
                }
                else if (requestCode == REQUEST_CHATBOXLIST)
                {
                    // "res" is an index into the list built in the ChatRoom menu case, whose
                    // entries follow Hokm.ChatBoxList order. If the extra is missing, 0 is used.
                    int res = data.GetIntExtra("res", 0);
                    Commands.JoinChatBox( Hokm.ChatBoxList[res].Name);
                }
                else if (requestCode == REQUEST_BLACKLIST)
                {
                    // "res" indexes Hokm.BlackList, whose array was passed to the picker as "lst"
                    // in the BlackList menu case.
                    int res = data.GetIntExtra("res", 0);
                    Commands.RemoveFromBlackList(Hokm.BlackList[res]);
                }
                else if (requestCode == REQUEST_PERMISSION)
                {
                    // Computed only while unset, as "Android:" followed by
                    // TelephonyManager.DeviceId, and read through UI.actLoginActivity, which
                    // OnCreate assigned.
                    if (Hokm.HardwareSerial==null)
                    {
                        TelephonyManager tm = (TelephonyManager)UI.actLoginActivity.GetSystemService(Context.TelephonyService);
                        Hokm.HardwareSerial = "Android:" + tm.DeviceId;
                    }
                    // Hokm.FirstActivityCreated makes Hokm.Intialize run once per process, even if
                    // the activity is recreated and the permission activity returns Ok again.
                    if (!Hokm.FirstActivityCreated)
                    {
                        Hokm.Intialize();
                        Hokm.FirstActivityCreated = true;
                    }
                }
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }
        /// <summary>
        /// Handles options-menu and context-menu choices alike, because both use MenuItemId values.
        /// Context items act on OnCreateContextMenu_Tag. This method always returns false, after
        /// the base class has seen the item first.
        /// </summary>
        public override bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            base.OnMenuItemSelected(featureId, item);
            Intent intent;
            switch ((MenuItemId)item.ItemId)
            {
                case MenuItemId.FreeLazem:
                    Commands.CanUserEarnFreeLazemByWatchingRewardedAds();
                    break;
                case MenuItemId.BlackList:
                    // The picker receives a snapshot array of Hokm.BlackList. Tapping an entry
                    // returns its index, which OnActivityResult turns into a
                    // Commands.RemoveFromBlackList call.
                    intent = new Intent(this, typeof(PickFromListActivity));
                    intent.PutExtra("lst", Hokm.BlackList.ToArray());
                    StartActivityForResult(intent, REQUEST_BLACKLIST);
                    UI.ShowToast("برای حذف یک شخص از لیست چشم پوشی، روی آن ضربه بزنید کنید", ToastLength.Long);
                    break;
                case MenuItemId.PersonalChatList:
                    intent = new Intent(this, typeof(PersonalChatListActivity));
                    StartActivityForResult(intent, REQUEST_ALAKI);
                    break;
                case MenuItemId.OnlineUsersList:
                    intent = new Intent(this, typeof(OnlineUsersActivity));
                    StartActivityForResult(intent, REQUEST_ALAKI);
                    break;
                case MenuItemId.ChatRoom:
                    intent = new Intent(this, typeof(PickFromListActivity));
                    // Each chat room is shown as "Name (Count)". For example, a room named Lobby
                    // with Count 5 becomes "Lobby (5)". Positions match Hokm.ChatBoxList, which
                    // the returned index relies on.
                    string[] strs = new string[Hokm.ChatBoxList.Count];
                    for (int i = 0; i < Hokm.ChatBoxList.Count; i++)
                        strs[i] = string.Format("{0} ({1})", Hokm.ChatBoxList[i].Name, Hokm.ChatBoxList[i].Count);
                    intent.PutExtra("lst", strs);
                    StartActivityForResult(intent, REQUEST_CHATBOXLIST);
                    break;
                case MenuItemId.ShowAllMyOfflineMessages:
                    Commands.ShowAllMyOfflineMessages();
                    break;
                case MenuItemId.TuRaftaneDast:
                    Commands.ToRaftaneDast();
                    break;
                case MenuItemId.ReportSlur:
                    Commands.ReportSlur();
                    break;
                case MenuItemId.AskPasNeshastan:
                    Commands.AskPasNeshastan();
                    break;
                case MenuItemId.AskFinishGame:
                    Commands.AskFinishGame();
                    break;
                case MenuItemId.Setting:
                    intent = new Intent(this, typeof(SettingActivity));
                    StartActivityForResult(intent, REQUEST_ALAKI);
                    break;
                case MenuItemId.EditProfile:
                    // The stored Hokm.UserName and Hokm.PassWord are appended after '&' as
                    // username and password query parameters to the link from HokmLinks;
                    // BuyPincode below does the same.
                    Hokm.OpenUrl(String.Format(HokmLinks.GetLink(Links.EditProfile) + "&username={0}&password={1}", Hokm.UserName, Hokm.PassWord));
                    break;
                case MenuItemId.BuyPincode:
                    Hokm.OpenUrl(String.Format(HokmLinks.GetLink(Links.BuyPincode) + "&username={0}&password={1}", Hokm.UserName, Hokm.PassWord));
                    break;
                case MenuItemId.Ticket:
                    Hokm.OpenUrl(HokmLinks.GetLink(Links.Ticket));
                    break;
                case MenuItemId.ContactUs:
                    Hokm.OpenUrl(HokmLinks.GetLink(Links.ContactUs));
                    break;
                case MenuItemId.FaceBook:
                    Hokm.OpenUrl(HokmLinks.GetLink(Links.FaceBook));
                    break;
                case MenuItemId.Forum:
                    Hokm.OpenUrl(HokmLinks.GetLink(Links.Forum));
                    break;
                case MenuItemId.Statistics:
                    Hokm.OpenUrl(HokmLinks.GetLink(Links.Statistics));
                    break;
                case MenuItemId.FaceGame:
                    Hokm.OpenUrl(HokmLinks.GetLink(Links.FaceGame));
                    break;
                case MenuItemId.ViewProfile:
                    // Items from here on use the username stored when the seat's context menu was
                    // opened.
                    Commands.AskProfile(OnCreateContextMenu_Tag);
                    break;
                case MenuItemId.AddToFriendList:
                    Commands.AddFriend(OnCreateContextMenu_Tag);
                    break;
                case MenuItemId.ReportInfraction:
                    intent = new Intent(this, typeof(InfractionReportActivity));
                    intent.PutExtra("username", OnCreateContextMenu_Tag);
                    StartActivityForResult(intent, REQUEST_ALAKI);
                    break;
                case MenuItemId.SendOfflineMessageWithTag:
                    intent = new Intent(this, typeof(SendOfflineMessageActivity));
                    intent.PutExtra("username", OnCreateContextMenu_Tag);
                    StartActivityForResult(intent, REQUEST_ALAKI);
                    break;
                case MenuItemId.SendOfflineMessage:
                    intent = new Intent(this, typeof(SendOfflineMessageActivity));
                    StartActivityForResult(intent, REQUEST_ALAKI);
                    break;
                case MenuItemId.KickFromRoom:
                    // UI.Ask gets a delegate for the first choice and null for the second. The
                    // delegate reads OnCreateContextMenu_Tag when it runs, not when the question
                    // is shown. If another context menu opens in between, the newer username is
                    // kicked.
                    UI.Ask( String.Format("آیا می خواهید {0} را از اتاق اخراج کنید؟", OnCreateContextMenu_Tag),
                        new UI.MessageDelegate(delegate()
                        {
                            Commands.KickFromRoom(OnCreateContextMenu_Tag);
                        }),null
                    );
                    break;
                case MenuItemId.Rules:
                    Hokm.OpenUrl(HokmLinks.GetLink(Links.Rules));
                    break;
                case MenuItemId.Help:
                    Hokm.OpenUrl(HokmLinks.GetLink(Links.Help));
                    break;
                case MenuItemId.About:
                    Hokm.OpenUrl(HokmLinks.GetLink(Links.AboutMe));
                    break;
                case MenuItemId.HokmSite:
                    Hokm.OpenUrl(HokmLinks.GetLink(Links.RenvaRelSite));
                    break;
                case MenuItemId.SocialNetworks:
                    Hokm.OpenUrl(HokmLinks.GetLink(Links.RenvaRelSocialNetworks));
                    break;
                case MenuItemId.SeassinLeague:
                    Hokm.OpenUrl(HokmLinks.GetLink(Links.SeasonLeague));
                    break;
                case MenuItemId.FriendList:
                    intent = new Intent(this, typeof(FriendListActivity));
                    StartActivityForResult(intent, REQUEST_ALAKI);
                    break;
                case MenuItemId.ModeratorTools:
                    intent = new Intent(this, typeof(ModeratorToolsActivity));
                    intent.PutExtra("username", OnCreateContextMenu_Tag);
                    StartActivityForResult(intent, REQUEST_ALAKI);
                    break;
                case MenuItemId.HelpToVIP:
                    Hokm.OpenUrl(HokmLinks.GetLink(Links.HelpToVIP));
                    break;
                case MenuItemId.MyProfile:
                    Commands.AskProfile(Hokm.UserName);
                    break;
                case MenuItemId.RoomsThatICanJoin:
                    // The room-list filter is a single flag: 1 here and 0 for AllRooms. Binding
                    // the RoomList layout also sends 1, so that is the starting filter.
                    Commands.SendRoomFilter(new RoomFilter() { _AccessEnter = 1 });
                    break;
                case MenuItemId.MyFriendsRoom:
                    Commands.AskMyFriendsRoom();
                    break;
                case MenuItemId.AllRooms:
                    Commands.SendRoomFilter(new RoomFilter() { _AccessEnter = 0 });
                    break;
                case MenuItemId.AddToBlackList:
                    Commands.AddToBlackList(OnCreateContextMenu_Tag);
                    break;
            }
            return false;
        }
        #endregion

        #region Components

        /// <summary>
        /// Called only from the SetContentView override, after the new layout is set and
        /// Hokm.CurrentLayout is updated. Each block finds the views of one layout and attaches
        /// handlers to those fresh view instances. Fields of other layouts are left as they were.
        /// Exactly one block matches any given layout.
        /// </summary>
        private void IntilizeComponents()
        {
            #region IF GameStarted
            if (Hokm.CurrentLayout == Resource.Layout.GameStarted)
            {
              
                imgTag0 = FindViewById<ImageView>(Resource.Id.imgPlay0);
                imgTag1 = FindViewById<ImageView>(Resource.Id.imgPlay1);
                imgTag2 = FindViewById<ImageView>(Resource.Id.imgPlay2);
                imgTag3 = FindViewById<ImageView>(Resource.Id.imgPlay3);

                imgUser0 = FindViewById<ImageView>(Resource.Id.imgUser0);
                imgUser1 = FindViewById<ImageView>(Resource.Id.imgUser1);
                imgUser2 = FindViewById<ImageView>(Resource.Id.imgUser2);
                imgUser3 = FindViewById<ImageView>(Resource.Id.imgUser3);

                lblRoomScores = FindViewById<TextView>(Resource.Id.lblRoomScores);
                imgCard0 = FindViewById<ImageView>(Resource.Id.imgCard0);
                imgCard1 = FindViewById<ImageView>(Resource.Id.imgCard1);
                imgCard2 = FindViewById<ImageView>(Resource.Id.imgCard2);
                imgCard3 = FindViewById<ImageView>(Resource.Id.imgCard3);

                pcrCard1 = FindViewById<ImageView>(Resource.Id.pcrCard1);
                pcrCard2 = FindViewById<ImageView>(Resource.Id.pcrCard2);
                pcrCard3 = FindViewById<ImageView>(Resource.Id.pcrCard3);
                pcrCard4 = FindViewById<ImageView>(Resource.Id.pcrCard4);
                pcrCard5 = FindViewById<ImageView>(Resource.Id.pcrCard5);
                pcrCard6 = FindViewById<ImageView>(Resource.Id.pcrCard6);
                pcrCard7 = FindViewById<ImageView>(Resource.Id.pcrCard7);
                pcrCard8 = FindViewById<ImageView>(Resource.Id.pcrCard8);
                pcrCard9 = FindViewById<ImageView>(Resource.Id.pcrCard9);
                pcrCard10 = FindViewById<ImageView>(Resource.Id.pcrCard10);
                pcrCard11 = FindViewById<ImageView>(Resource.Id.pcrCard11);
                pcrCard12 = FindViewById<ImageView>(Resource.Id.pcrCard12);
                pcrCard13 = FindViewById<ImageView>(Resource.Id.pcrCard13);

                lblUser0 = FindViewById<TextView>(Resource.Id.lblUser0);
                lblUser1 = FindViewById<TextView>(Resource.Id.lblUser1);
                lblUser2 = FindViewById<TextView>(Resource.Id.lblUser2);
                lblUser3 = FindViewById<TextView>(Resource.Id.lblUser3);

                btnSend = FindViewById<Button>(Resource.Id.btnSend);
                txtMessage = FindViewById<EditText>(Resource.Id.txtMessage);
                btnRoomChatBack = FindViewById<Button>(Resource.Id.btnRoomChatBack);
                btnRoomChat = FindViewById<Button>(Resource.Id.btnRoomChat);
                vfStartGame = FindViewById<ViewFlipper>(Resource.Id.vfStartGame);
                lstGameChat = FindViewById<ListView>(Resource.Id.lstGameChat);
                imgHokm = FindViewById<ImageView>(Resource.Id.imgHokm);
                prgReturnTimer=FindViewById<ProgressBar>(Resource.Id.prgReturnTimer);


                // All thirteen hand slots share one handler, which tells cards apart by the code
                // ShowMyCards stored in each Tag.
                pcrCard1.Click += pcrCard1_Click;
                pcrCard2.Click += pcrCard1_Click;
                pcrCard3.Click += pcrCard1_Click;
                pcrCard4.Click += pcrCard1_Click;
                pcrCard5.Click += pcrCard1_Click;
                pcrCard6.Click += pcrCard1_Click;
                pcrCard7.Click += pcrCard1_Click;
                pcrCard8.Click += pcrCard1_Click;
                pcrCard9.Click += pcrCard1_Click;
                pcrCard10.Click += pcrCard1_Click;
                pcrCard11.Click += pcrCard1_Click;
                pcrCard12.Click += pcrCard1_Click;
                pcrCard13.Click += pcrCard1_Click;

                // Seat labels get both a context-menu registration, for long press, and a click
                // handler that opens the same menu, so a plain tap works too.
                RegisterForContextMenu(lblUser0);
                RegisterForContextMenu(lblUser1);
                RegisterForContextMenu(lblUser2);
                RegisterForContextMenu(lblUser3);

                lblUser0.Click += lblUser0_Click;
                lblUser1.Click += lblUser0_Click; 
                lblUser2.Click += lblUser0_Click;
                lblUser3.Click += lblUser0_Click;
                btnRoomChat.Click += btnRoomChat_Click;
                btnRoomChatBack.Click += btnRoomChatBack_Click;
                btnSend.Click += btnSend_Click;
                
                // The adapter lives on Hokm rather than here, so chat history carries over when
                // the waiting-room layout is swapped for the game layout.
                lstGameChat.Adapter = Hokm.roomChatAdapter;
                // A fresh list replaces the old one each time. The old list only held views from
                // the previous layout.
                if (MyCards != null)
                    MyCards.Clear();
                MyCards = new List<ImageView>();
                MyCards.Add(pcrCard1);
                MyCards.Add(pcrCard2);
                MyCards.Add(pcrCard3);
                MyCards.Add(pcrCard4);
                MyCards.Add(pcrCard5);
                MyCards.Add(pcrCard6);
                MyCards.Add(pcrCard7);
                MyCards.Add(pcrCard8);
                MyCards.Add(pcrCard9);
                MyCards.Add(pcrCard10);
                MyCards.Add(pcrCard11);
                MyCards.Add(pcrCard12);
                MyCards.Add(pcrCard13);

                // Must come after MyCards is filled, since ShowMyCards returns early when MyCards
                // is null. The trump image comes from Hokm.Hokmm through the single-letter cases
                // of GetResourceIdByResourceName.
                ShowMyCards();
                imgHokm.SetImageResource(GetResourceIdByResourceName(Hokm.Hokmm));

                // Label k shows seat (MyTurn + k) % 4, as "UserName (NickName)". For example, with
                // MyTurn 2, labels 0–3 show seats 2, 3, 0 and 1, so this player is always label 0.
                lblUser0.Text = string.Format("{0} ({1})", Hokm._ClientRoom.UserNames[Hokm.MyTurn % 4], Hokm._ClientRoom.NickNames[Hokm.MyTurn % 4]);
                lblUser1.Text = string.Format("{0} ({1})", Hokm._ClientRoom.UserNames[(Hokm.MyTurn + 1) % 4], Hokm._ClientRoom.NickNames[(Hokm.MyTurn + 1) % 4]);
                lblUser2.Text = string.Format("{0} ({1})", Hokm._ClientRoom.UserNames[(Hokm.MyTurn + 2) % 4], Hokm._ClientRoom.NickNames[(Hokm.MyTurn + 2) % 4]);
                lblUser3.Text = string.Format("{0} ({1})", Hokm._ClientRoom.UserNames[(Hokm.MyTurn + 3) % 4], Hokm._ClientRoom.NickNames[(Hokm.MyTurn + 3) % 4]);

                // The same rotation fills the Tags, which the context menu reads as the target
                // username.
                lblUser0.Tag = Hokm._ClientRoom.UserNames[Hokm.MyTurn % 4];
                lblUser1.Tag = Hokm._ClientRoom.UserNames[(Hokm.MyTurn + 1) % 4];
                lblUser2.Tag = Hokm._ClientRoom.UserNames[(Hokm.MyTurn + 2) % 4];
                lblUser3.Tag = Hokm._ClientRoom.UserNames[(Hokm.MyTurn + 3) % 4];

                
                // Redraws state already held by Hokm after the layout is rebuilt. Room scores are
                // replayed only when present, while Hakem is called with null unconditionally.
                if (Hokm.RoomScores != null)
                    DoRecieveCommands.RoomScores(Hokm.RoomScores);
                DoRecieveCommands.Hakem(null);

                // All four played-card slots are hidden first. Then each seat i with a non-null
                // Hokm.GameCards[i] is shown in the slot chosen by Hokm.TurnNesbi(i); a result
                // outside 0–3 leaves that card hidden.
                imgCard0.Visibility = imgCard1.Visibility = imgCard2.Visibility = imgCard3.Visibility = ViewStates.Invisible;

                for (int i = 0; i < 4; i++)
                {
                    if (Hokm.GameCards[i] != null)
                        switch (Hokm.TurnNesbi(i))
                        {
                            case 0:
                                imgCard0.Visibility = ViewStates.Visible;
                                imgCard0.SetImageResource(GetResourceIdByResourceName(Hokm.GameCards[i]));
                                break;
                            case 1:
                                imgCard1.Visibility = ViewStates.Visible;
                                imgCard1.SetImageResource(GetResourceIdByResourceName(Hokm.GameCards[i]));
                                break;
                            case 2:
                                imgCard2.Visibility = ViewStates.Visible;
                                imgCard2.SetImageResource(GetResourceIdByResourceName(Hokm.GameCards[i]));
                                break;
                            case 3:
                                imgCard3.Visibility = ViewStates.Visible;
                                imgCard3.SetImageResource(GetResourceIdByResourceName(Hokm.GameCards[i]));
                                break;

                        }
                }

                // Avatar views are hidden here. Each DownloadAndSetAvatar gets the view and
                // username for the same rotated seat as the labels above.
                imgUser0.Visibility = imgUser1.Visibility = imgUser2.Visibility = imgUser3.Visibility = ViewStates.Gone;
                new DownloadAndSetAvatar(imgUser1, Hokm._ClientRoom.UserNames[(Hokm.MyTurn + 1) % 4]);
                new DownloadAndSetAvatar(imgUser2, Hokm._ClientRoom.UserNames[(Hokm.MyTurn + 2) % 4]);
                new DownloadAndSetAvatar(imgUser3, Hokm._ClientRoom.UserNames[(Hokm.MyTurn + 3) % 4]);
                new DownloadAndSetAvatar(imgUser0, Hokm._ClientRoom.UserNames[Hokm.MyTurn % 4]);

                
                // Ads are requested only when ShareFunctions.IsVip is false for Hokm.GroupNumber.
                // The interstitial is requested only when it is neither loaded nor loading, so
                // rebinding the layout does not start a second request. Any exception from ad
                // setup is caught so the rest of the screen stays usable.
                try
                {
                    if (!ShareFunctions.IsVip(Hokm.GroupNumber))
                    {
                        FindViewById<AdView>(Resource.Id.adviewStartGame).LoadAd(new AdRequest.Builder().Build());
                        if (!InterstitialAd.IsLoaded && !InterstitialAd.IsLoading)
                        {
                            var adRequest = new AdRequest.Builder().Build();
                            InterstitialAd.LoadAd(adRequest);
                        }
                    }
                }
                catch { }


            }

            #endregion
            #region IF RoomStartGame
            // Waiting-room layout. It shares btnSend, txtMessage, the chat buttons, vfStartGame
            // and lstGameChat with the game layout, so both screens use the same chat handlers.
            if (Hokm.CurrentLayout == Resource.Layout.RoomStartGame)
            {
                chkRoomFull = FindViewById<CheckBox>(Resource.Id.chkRoomFull);
                btnChangeReadyState = FindViewById<Button>(Resource.Id.btnChangeReadyState);
                btnChangeReadyState.Click += btnChangeReadyState_Click;
                btnLeaveRoomStartGame = FindViewById<Button>(Resource.Id.btnLeaveRoomStartGame);
                btnLeaveRoomStartGame.Click += btnLeaveRoomStartGame_Click;
                btnInviteToRoom = FindViewById<Button>(Resource.Id.btnInviteToRoom);
                btnInviteToRoom.Click += btnInviteToRoom_Click;

                btnUser0 = FindViewById<Button>(Resource.Id.btnUser0);
                btnUser1 = FindViewById<Button>(Resource.Id.btnUser1);
                btnUser2 = FindViewById<Button>(Resource.Id.btnUser2);
                btnUser3 = FindViewById<Button>(Resource.Id.btnUser3);
                btnSend = FindViewById<Button>(Resource.Id.btnSend);
                txtMessage = FindViewById<EditText>(Resource.Id.txtMessage);
                btnRoomChatBack = FindViewById<Button>(Resource.Id.btnRoomChatBack);
                btnRoomChat = FindViewById<Button>(Resource.Id.btnRoomChat);
                btnGoDown = FindViewById<Button>(Resource.Id.btnGoDown);
                btnGoUp = FindViewById<Button>(Resource.Id.btnGoUp);
                vfStartGame = FindViewById<ViewFlipper>(Resource.Id.vfStartGame);
                lstGameChat = FindViewById<ListView>(Resource.Id.lstGameChat);

                lblStartGameHostName = FindViewById<TextView>(Resource.Id.lblStartGameHostName);
                lblStartGameRoomName = FindViewById<TextView>(Resource.Id.lblStartGameRoomName);
                lblStartGameLevelLimit = FindViewById<TextView>(Resource.Id.lblStartGameLevelLimit);

                rimgAndroid = FindViewById<ImageView>(Resource.Id.imgAndroid);
                rimgCoat = FindViewById<ImageView>(Resource.Id.imgCoat);
                rimgDastCount = FindViewById<ImageView>(Resource.Id.imgDastCount);
                rimgEmotion = FindViewById<ImageView>(Resource.Id.imgEmotion);
                rimgEnableChat = FindViewById<ImageView>(Resource.Id.imgEnableChat);
                rimgFriendsOnly = FindViewById<ImageView>(Resource.Id.imgFriendsOnly);
                rimgInviteOnly = FindViewById<ImageView>(Resource.Id.imgInviteOnly);
                rimgReturnTime = FindViewById<ImageView>(Resource.Id.imgReturnTime);
                rimgSaresNares = FindViewById<ImageView>(Resource.Id.imgSaresNares);
                rimgSlure = FindViewById<ImageView>(Resource.Id.imgSlure);
                rimgSuper = FindViewById<ImageView>(Resource.Id.imgSuper);
                rimgTime = FindViewById<ImageView>(Resource.Id.imgTime);
                rimgWatch = FindViewById<ImageView>(Resource.Id.imgWatch);
                rimgWithOutMessenger = FindViewById<ImageView>(Resource.Id.imgWithOutMessenger);
                rimgWithOutTurn = FindViewById<ImageView>(Resource.Id.imgWithOutTurn);

                btnEditRoomRules = FindViewById<Button>(Resource.Id.btnEditRoomRules);
                btnEditRoomRules.Click += btnEditRoomRules_Click;
                // Only the host can open the rule editor; everyone else sees the button disabled.
                btnEditRoomRules.Enabled = Hokm.IAmHost;

                // Seat buttons share one handler that opens the per-user context menu from the
                // button's Tag.
                btnUser0.Click += btnUser0_Click;
                btnUser1.Click += btnUser0_Click;
                btnUser2.Click += btnUser0_Click;
                btnUser3.Click += btnUser0_Click;

                btnGoUp.Click += btnGoUp_Click;
                btnGoDown.Click += btnGoDown_Click;

                RegisterForContextMenu(btnUser0);
                RegisterForContextMenu(btnUser1);
                RegisterForContextMenu(btnUser2);
                RegisterForContextMenu(btnUser3);
                btnRoomChat.Click += btnRoomChat_Click;
                btnRoomChatBack.Click += btnRoomChatBack_Click;
                btnSend.Click += btnSend_Click;
                lstGameChat.Adapter = Hokm.roomChatAdapter;

                // SetRoomRules reads seat data from Hokm._ClientRoom itself, so it is called only
                // when that room exists.
                if (Hokm._ClientRoom != null)
                    SetRoomRules(Hokm._ClientRoom);

                try
                {
                    if (!ShareFunctions.IsVip(Hokm.GroupNumber))
                    {
                        FindViewById<AdView>(Resource.Id.adview_startgame_activity).LoadAd(new AdRequest.Builder().Build());
                    }
                }
                catch { }
            }
            #endregion
            #region IF Login
            if (Hokm.CurrentLayout == Resource.Layout.Login)
            {
                txtUserName = FindViewById<EditText>(Resource.Id.txtUserName);
                txtPassword = FindViewById<EditText>(Resource.Id.txtPassword);
                chkSavePassword = FindViewById<CheckBox>(Resource.Id.chkSavePassword);

                btnSignUp = FindViewById<Button>(Resource.Id.btnSignUp);
                btnSignUp.Click += btnSignUp_Click;

                btnLogin = FindViewById<Button>(Resource.Id.btnLogin);
                btnLogin.Click += btnLogin_Click;

                btnForgotPassword = FindViewById<Button>(Resource.Id.btnForgotPassword);
                btnForgotPassword.Click += btnForgotPassword_Click;

                // Credentials are restored from the private "hokm" preferences, with empty strings
                // when absent. "Save password" defaults to checked. The login button starts
                // enabled because btnLogin_Click disables it after sending.
                ISharedPreferences prefs = GetSharedPreferences("hokm", FileCreationMode.Private);
                txtUserName.Text = prefs.GetString("username", "");
                txtPassword.Text = prefs.GetString("password", "");
                chkSavePassword.Checked = prefs.GetBoolean("savepassword", true);
                btnLogin.Enabled = true;
            }
            #endregion
            #region If RoomList
            if (Hokm.CurrentLayout == Resource.Layout.RoomList)
            {
               
                btnCreateRoom = FindViewById<Button>(Resource.Id.btnCreateRoom);
                btnCreateRoom.Click += btnCreateRoom_Click;

                btnRefreshRoomList = FindViewById<Button>(Resource.Id.btnRefreshRoomList);
                btnRefreshRoomList.Click += btnRefreshRoomList_Click;

                lstRoomList = FindViewById<ListView>(Resource.Id.lstRoomList);

                btnOpenMenu = FindViewById<Button>(Resource.Id.btnOpenMenu);
                btnOpenMenu.Click += btnOpenMenu_Click;

                // Binding the lobby means the user is out of any room, so the room chat is emptied
                // and the unread count reset. The list refresh timer starts here. SetContentView
                // stopped it just before, so it runs only while this layout is shown.
                lstRoomList.Adapter = Hokm.roomListAdapter;

                Hokm.roomListAdapter.NotifyDataSetChanged();
                Hokm.roomChatAdapter.ClearItems();
                Hokm.RoomUnreadMessageCount = 0;
                Hokm.tmrRefreshRoomList.Start();

                // The refresh button both opens and owns the filter context menu.
                // OnCreateContextMenu recognises it by reference.
                RegisterForContextMenu(btnRefreshRoomList);

                
                Commands.SendRoomFilter(new RoomFilter() { _AccessEnter = 1 });

                try
                {
                    if (!ShareFunctions.IsVip(Hokm.GroupNumber))
                    {
                        FindViewById<AdView>(Resource.Id.adview_roomlist_activity).LoadAd(new AdRequest.Builder().Build());
                    }
                }
                catch { }
            }
            #endregion
        }
        #endregion

        #region BtnEvents
        #region Game

        /// <summary>
        /// Group changes are sent only while Hokm.tmrChatEnable is true: 0 for the down button, 1
        /// for the up button.
        /// </summary>
        private void btnGoDown_Click(object sender, EventArgs e)
        {
            if (Hokm.tmrChatEnable)
                Commands.ChangeGroup(0);
        }

        private void btnGoUp_Click(object sender, EventArgs e)
        {
            if (Hokm.tmrChatEnable)
                Commands.ChangeGroup(1);
        }

        private void btnOpenMenu_Click(object sender, EventArgs e)
        {
            OpenOptionsMenu();
        }

        /// <summary>
        /// Stores the tapped label's username, or null, then opens its context menu. With a null
        /// Tag, OnCreateContextMenu adds no user items.
        /// </summary>
        void lblUser0_Click(object sender, EventArgs e)
        {
            if (((TextView)sender).Tag != null)
                OnCreateContextMenu_Tag = ((TextView)sender).Tag.ToString();
            else
                OnCreateContextMenu_Tag = null;
            OpenContextMenu((View)sender);
        }

        /// <summary>
        /// Two menus share this hook. The refresh button gets the three room-list filters. Any
        /// other view with a Tag gets per-user actions for that username. Kick is added only for
        /// the host in the waiting room, and moderator tools only when
        /// ShareFunctions.HaveAdminAccess allows Hokm.GroupNumber.
        /// </summary>
        public override void OnCreateContextMenu(Android.Views.IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            if (v == btnRefreshRoomList)
            {
                menu.SetHeaderTitle("دریافت لیست اتاق هایی که:");
                menu.Add(0, (int)MenuItemId.RoomsThatICanJoin, 0, "من می توانم وارد شوم");
                menu.Add(0, (int)MenuItemId.MyFriendsRoom, 0, "دوستان من در آن حضور دارند");
                menu.Add(0, (int)MenuItemId.AllRooms, 0, "همه اتاق ها");
            }
            else if (v.Tag != null)
            {
                // The user of the view the menu opens on, whether tapped or long-pressed.
                OnCreateContextMenu_Tag = v.Tag.ToString();
                menu.SetHeaderTitle(OnCreateContextMenu_Tag);
                menu.Add(0, (int)MenuItemId.ViewProfile, 0, "مشاهده پروفایل");
                menu.Add(0, (int)MenuItemId.AddToFriendList, 1, "افزودن به لیست دوستان");
                menu.Add(0, (int)MenuItemId.ReportInfraction, 2, "گزارش کاربر");
                menu.Add(0, (int)MenuItemId.SendOfflineMessageWithTag, 3, "ارسال پیام آفلاین");
                if (Hokm.CurrentLayout == Resource.Layout.RoomStartGame && Hokm.IAmHost)
                    menu.Add(0, (int)MenuItemId.KickFromRoom, 4, "اخراج از اتاق");
                if (ShareFunctions.HaveAdminAccess(Hokm.GroupNumber))
                    menu.Add(0, (int)MenuItemId.ModeratorTools, 5, "ابزار مدیریت");
                menu.Add(0, (int)MenuItemId.AddToBlackList, 6, "چشم پوشی");
            }
            base.OnCreateContextMenu(menu, v, menuInfo);
        }

        /// <summary>
        /// Copies Hokm._ClientRoom into Hokm.ClientRoom before resuming. In the waiting room this
        /// happens unconditionally; on the game screen only when a room is present.
        /// </summary>
        protected override void OnResume()
        {
            if (Hokm.CurrentLayout == Resource.Layout.RoomStartGame ||
                (Hokm.CurrentLayout == Resource.Layout.GameStarted && Hokm._ClientRoom != null))
                Hokm.ClientRoom = Hokm._ClientRoom;
            base.OnResume();
        }

        /// <summary>
        /// Seat buttons come from Hokm._ClientRoom, while the header and rule icons come from the
        /// Room argument. Each seat shows "NickName | level", with the level from
        /// ShareFunctions.GetLevelByScore of that seat's score. A seat whose UserStates entry is 0
        /// is painted red; any other value paints it green.
        /// </summary>
        public void SetRoomRules(ShareRoom Room)
        {
            btnUser0.Text = Hokm._ClientRoom.NickNames[0] + " | " + ShareFunctions.GetLevelByScore(Hokm._ClientRoom.Scores[0]).ToString();
            btnUser0.Tag = Hokm._ClientRoom.UserNames[0];
            btnUser1.Text = Hokm._ClientRoom.NickNames[1] + " | " + ShareFunctions.GetLevelByScore(Hokm._ClientRoom.Scores[1]).ToString();
            btnUser1.Tag = Hokm._ClientRoom.UserNames[1];
            btnUser2.Text = Hokm._ClientRoom.NickNames[2] + " | " + ShareFunctions.GetLevelByScore(Hokm._ClientRoom.Scores[2]).ToString();
            btnUser2.Tag = Hokm._ClientRoom.UserNames[2];
            btnUser3.Text = Hokm._ClientRoom.NickNames[3] + " | " + ShareFunctions.GetLevelByScore(Hokm._ClientRoom.Scores[3]).ToString();
            btnUser3.Tag = Hokm._ClientRoom.UserNames[3];

            btnUser0.SetBackgroundColor(Hokm._ClientRoom.UserStates[0] == 0 ? Color.Red : Color.Green);
            btnUser1.SetBackgroundColor(Hokm._ClientRoom.UserStates[1] == 0 ? Color.Red : Color.Green);
            btnUser2.SetBackgroundColor(Hokm._ClientRoom.UserStates[2] == 0 ? Color.Red : Color.Green);
            btnUser3.SetBackgroundColor(Hokm._ClientRoom.UserStates[3] == 0 ? Color.Red : Color.Green);

            lblStartGameHostName.Text = "میزبان: " + Room.HostUserName;
            lblStartGameRoomName.Text = "نام اتاق: " + Room.Name;
            lblStartGameLevelLimit.Text = "محدودیت سطح: " + Room.LevelLimit.ToString();

            if (Room.EnableChat)
                rimgEnableChat.SetImageResource(Resource.Drawable.true2);
            else
                rimgEnableChat.SetImageResource(Resource.Drawable.false2);

            if (Room.EnableEmotion)
                rimgEmotion.SetImageResource(Resource.Drawable.true1);
            else
                rimgEmotion.SetImageResource(Resource.Drawable.false1);

            // Slur, invite-only, friends-only and no-messenger icons are hidden when their rule is
            // off rather than showing a "false" image. The other rules always show an image.
            if (Room.EnableSlur)
            {
                rimgSlure.Visibility = ViewStates.Visible;
                rimgSlure.SetImageResource(Resource.Drawable.true3);
            }
            else
                rimgSlure.Visibility = ViewStates.Invisible;

            // Three outcomes: watching with watchers' chat shows trueTrue, watching alone shows
            // truefalse, and anything else shows false5, including watchers' chat without
            // watching.
            if (Room.EnableWatch && Room.EnableWatchersChat)
                rimgWatch.SetImageResource(Resource.Drawable.trueTrue);
            else if (Room.EnableWatch && !Room.EnableWatchersChat)
                rimgWatch.SetImageResource(Resource.Drawable.truefalse);
            else
                rimgWatch.SetImageResource(Resource.Drawable.false5);

            if (Room.EnablSaresNares)
                rimgSaresNares.SetImageResource(Resource.Drawable.true4);
            else
                rimgSaresNares.SetImageResource(Resource.Drawable.false3);

            if (Room.OnlyInvite)
            {
                rimgInviteOnly.SetImageResource(Resource.Drawable.true6);
                rimgInviteOnly.Visibility = ViewStates.Visible;
            }
            else
                rimgInviteOnly.Visibility = ViewStates.Invisible;

            // Only 15 and 20 have their own images. Any other Time value, for example 30, falls
            // through to true13.
            if (Room.Time == 15)
                rimgTime.SetImageResource(Resource.Drawable.true10);
            else if (Room.Time == 20)
                rimgTime.SetImageResource(Resource.Drawable.true12);
            else
                rimgTime.SetImageResource(Resource.Drawable.true13);

            if (Room.WithoutTurn)
                rimgWithOutTurn.SetImageResource(Resource.Drawable.true7);
            else
                rimgWithOutTurn.SetImageResource(Resource.Drawable.false4);

            if (Room.FriendsOnly)
            {
                rimgFriendsOnly.SetImageResource(Resource.Drawable.true9);
                rimgFriendsOnly.Visibility = ViewStates.Visible;
            }
            else
                rimgFriendsOnly.Visibility = ViewStates.Invisible;

            if (Room.WithOutMessenger)
            {
                rimgWithOutMessenger.SetImageResource(Resource.Drawable.true8);
                rimgWithOutMessenger.Visibility = ViewStates.Visible;
            }
            else
                rimgWithOutMessenger.Visibility = ViewStates.Invisible;

            // Hand counts 3 and 5 get their own images. Every other DastCount shows false7dast.
            if (Room.DastCount == 3)
                rimgDastCount.SetImageResource(Resource.Drawable.true3dast);
            else if (Room.DastCount == 5)
                rimgDastCount.SetImageResource(Resource.Drawable.true5dast);
            else
                rimgDastCount.SetImageResource(Resource.Drawable.false7dast);

            // Return times 90 and 120 have their own images. Every other value shows true150.
            if (Room.ReturnTime == 90)
                rimgReturnTime.SetImageResource(Resource.Drawable.true90);
            else if (Room.ReturnTime == 120)
                rimgReturnTime.SetImageResource(Resource.Drawable.true120);
            else
                rimgReturnTime.SetImageResource(Resource.Drawable.true150);

            if (Room.AllowAndroid)
                rimgAndroid.SetImageResource(Resource.Drawable.true_);
            else 
                rimgAndroid.SetImageResource(Resource.Drawable.false6);

            if (Room.EnableKot)
                rimgCoat.SetImageResource(Resource.Drawable.true1_);
            else 
               rimgCoat.SetImageResource(Resource.Drawable.false8);

            if (Room.EnableSuper)
                rimgSuper.SetImageResource(Resource.Drawable.true14);
            else
                rimgSuper.SetImageResource(Resource.Drawable.false14);
        }

        #endregion
        #region Game Start

        /// <summary>
        /// Invitation activity is started with REQUEST_ALAKI, so its result is ignored here.
        /// </summary>
        private void btnInviteToRoom_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(InviteToRoomActivity));
            StartActivityForResult(intent, REQUEST_ALAKI);
        }

        /// <summary>
        /// Sends only while Hokm.tmrChatEnable is true and the box is not empty. The box is cleared
        /// after sending, so the same text is not sent twice.
        /// </summary>
        private void btnSend_Click(object sender, EventArgs e)
        {
            if (Hokm.tmrChatEnable && txtMessage.Text != "")
            {
                Commands.RoomChat(txtMessage.Text);
                txtMessage.Text = "";
            }
        }

        /// <summary>
        /// Leaving the chat page counts everything as read. The button label is rebuilt with the
        /// reset count, so it reads "(0)".
        /// </summary>
        private void btnRoomChatBack_Click(object sender, EventArgs e)
        {
            vfStartGame.ShowPrevious();
            Hokm.RoomUnreadMessageCount = 0;
            btnRoomChat.Text = string.Format("اتاق گفتگو ({0})", Hokm.RoomUnreadMessageCount);
        }

        private void btnRoomChat_Click(object sender, EventArgs e)
        {
            vfStartGame.ShowNext();
        }

        /// <summary>
        /// Sends the current room serialized by ToArray as the "shroom" extra. The edited room
        /// comes back to OnActivityResult under REQUEST_EDITROOMRULES.
        /// </summary>
        private void btnEditRoomRules_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(CreateRoomActivity));
            intent.PutExtra("shroom", Hokm._ClientRoom.ToArray());
            StartActivityForResult(intent, REQUEST_EDITROOMRULES);
        }
        #endregion
        #region GameStarted
        /// <summary>
        /// Slots without a Tag are ignored. Otherwise the three-character card code set by
        /// ShowMyCards is sent with Commands.AnjameHarekat.
        /// </summary>
        void pcrCard1_Click(object sender, EventArgs e)
        {
            if (((ImageView)sender).Tag != null)
                Commands.AnjameHarekat(((ImageView)sender).Tag.ToString());
        }

        /// <summary>
        /// Every layout change passes through here, and the order matters. CurrentLayout is set
        /// first so IntilizeComponents branches on the new layout. The room-list timer is stopped
        /// before binding so that only the RoomList branch restarts it.
        /// </summary>
        public override void SetContentView(int layoutResID)
        {
            Hokm.CurrentLayout = layoutResID;
            base.SetContentView(layoutResID);
            Hokm.tmrRefreshRoomList.Stop();
            IntilizeComponents();
        }
        /// <summary>
        /// Same as the label handler, for the waiting-room seat buttons. A button with no Tag
        /// clears the stored username before the menu opens.
        /// </summary>
        void btnUser0_Click(object sender, EventArgs e)
        {
            if (((Button)sender).Tag != null)
                OnCreateContextMenu_Tag = ((Button)sender).Tag.ToString();
            else
                OnCreateContextMenu_Tag = null;
            OpenContextMenu((Button)sender);
        }

        private void btnLeaveRoomStartGame_Click(object sender, EventArgs e)
        {
            Commands.LeaveRoom();
        }

        /// <summary>
        /// A tap does not refresh directly. It opens the filter context menu, and the chosen filter
        /// sends the request.
        /// </summary>
        private void btnRefreshRoomList_Click(object sender, EventArgs e)
        {
            OpenContextMenu(btnRefreshRoomList);
        }

        /// <summary>
        /// Ready-state changes are gated by Hokm.tmrChatEnable, like chat and group changes.
        /// </summary>
        private void btnChangeReadyState_Click(object sender, EventArgs e)
        {
            if (Hokm.tmrChatEnable)
                Commands.ChangeReadyState();
        }

        /// <summary>
        /// The created room comes back to OnActivityResult under REQUEST_CREATETOOM and is sent
        /// from there.
        /// </summary>
        private void btnCreateRoom_Click(object sender, EventArgs e)
        {

            Intent intent = new Intent(this, typeof(CreateRoomActivity));
            StartActivityForResult(intent, REQUEST_CREATETOOM);
        }

        #endregion
        #region Login Register
        private void btnForgotPassword_Click(object sender, EventArgs e)
        {
            Hokm.OpenUrl(HokmLinks.GetLink(Links.ForgotPassword));
        }

        /// <summary>
        /// Checks run in order. First the active network from ConnectivityManager must exist and be
        /// connected. Then the user name and password must be non-empty. Only then is the server
        /// connection opened if needed, the credentials stored on Hokm for later links, and
        /// Commands.Login sent. The button stays disabled until the Login layout is bound again.
        /// </summary>
        private void btnLogin_Click(object sender, EventArgs e)
        {
            bool HaveInternetConnection = false;
            var connectivityManager = (ConnectivityManager)UI.actLoginActivity.GetSystemService(Context.ConnectivityService);
            var activeConnection = connectivityManager.ActiveNetworkInfo;
            if (activeConnection != null && activeConnection.IsConnected)
                HaveInternetConnection = true;
            if (!HaveInternetConnection)
            {
                UI.ShowToast("ارتباط با اینترنت لازم است. لطفا اتصال اینترنت را بررسی کنید",
                                    ToastLength.Long);
                return;
            }

            if (txtUserName.Text == "")
            {
                UI.ShowAlertDialog("نام کاربری را وارد کنید");
                return;
            }

            if (txtPassword.Text == "")
            {
                UI.ShowAlertDialog("گذرواژه را وارد کنید");
                return;
            }


            if (!Network.Connected())
                Network.ConnectToServer(true);

            Hokm.UserName = txtUserName.Text;
            Hokm.PassWord = txtPassword.Text;
            Commands.Login(txtUserName.Text, txtPassword.Text);
            btnLogin.Enabled = false;

            
        }
        private void btnSignUp_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(VerifyMobileActivity));
            StartActivityForResult(intent, REQUEST_ALAKI);
        }

        #endregion
        #endregion

        #region Game Loading And ...
        /// <summary>
        /// Hokm.MyCards is a string of three-character card codes, so the hand size is Length / 3
        /// and a trailing partial code is dropped. For example, "D12K03" gives two cards: slot 0
        /// shows "D12" and slot 1 shows "K03". All slots are hidden first, so slots beyond the hand
        /// stay hidden. A null hand leaves every slot hidden.
        /// </summary>
        internal void ShowMyCards()
        {
            if (MyCards == null)
                return;
            foreach (ImageView im in MyCards)
                im.Visibility = ViewStates.Gone;
            if (Hokm.MyCards == null)
                return;
            for (int i = 0; i < Hokm.MyCards.Length / 3; i++)
            {
                MyCards[i].SetImageResource(GetResourceIdByResourceName(Hokm.MyCards.Substring(i * 3, 3)));
                MyCards[i].Tag = Hokm.MyCards.Substring(i * 3, 3);
                MyCards[i].Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Whole-name matches come first: single suit letters and the special H cards. Any other
        /// name takes its first letter as the suit, picks that suit's first drawable, and adds the
        /// rank minus one. For example, "K03" gives k1 + 2. This relies on each suit's rank
        /// drawables having consecutive ids. An unknown first letter returns bcard. An empty name
        /// throws at name[0], and a non-numeric rank throws from int.Parse.
        /// </summary>
        public static int GetResourceIdByResourceName(string name)
        {
            switch (name)
            {
                case "D":
                    return Resource.Drawable.D;
                case "P":
                    return Resource.Drawable.P;
                case "K":
                    return Resource.Drawable.K;
                case "S":
                    return Resource.Drawable.S;
                case "HNares":
                    return Resource.Drawable.NCard;
                case "HSares":
                    return Resource.Drawable.SCard;
                case "HTakNares":
                    return Resource.Drawable.TakCard;
                default:
                    int i = 0;
                    switch (name[0])
                    {
                        case 'D':
                            i = Resource.Drawable.d1;
                            break;
                        case 'K':
                            i = Resource.Drawable.k1;
                            break;
                        case 'S':
                            i = Resource.Drawable.s1;
                            break;
                        case 'P':
                            i = Resource.Drawable.p1;
                            break;
                        default:
                            return Resource.Drawable.bcard;

                    }
                    i += int.Parse(name.Substring(1)) - 1;
                    return i;
            }
        }

        #endregion
    }
}
