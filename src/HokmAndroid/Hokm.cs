/*
 * Holds the client's process-wide state in statics: the signed-in user's profile, the current room
 * and seat, list adapters, and timers for periodic server requests. Intialize must run once
 * UI.actLoginActivity exists, because it builds sounds, settings and adapters on that activity and
 * wires every timer's Elapsed handler. The timers then call into Commands and Network. Setting
 * ClientRoom recomputes the seat, the host rights and the room-full alert. The remaining helpers
 * open links, gate VIP features, log, and end the process.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Net;
using Android.Util;

namespace HokmAndroid
{
    using System.Timers;
    using Android.Widget;
    using static ShareNameSpace.ShareRoom;
    using Android.OS;
    using Android.App;
    using Android.Support.V4.App;
    using Android.Views;
    using Android.Provider;
    using Android.Text;
    using System;

    public class Hokm
    {
        public static string HardwareSerial = null;
        /// <summary>
        /// Bad Characters to be removed
        /// </summary>
        public static char[] BadCharacters = new char[] { '"', '/', '\\', ':', '*', '?', '"', '؟', '<', '>', '|', ';', '(', ')', '$', '%', '^', '@', '!', '~', '&', '*', '{', '}', '<', '>', '?' };
        /// <summary>
        /// Time internal to refresh room list
        /// </summary>
        public static Timer tmrRefreshRoomList = new Timer(60000);
        /// <summary>
		/// Time internal to refresh how many users are online
        /// </summary>
        public static Timer tmrOnline = new Timer(10000);
        /// <summary>
        /// Time Interval before re-enabling player to type
        /// </summary>
        public static Timer tmrTurn = new Timer(1500);
        /// <summary>
        /// Time Internal before destroying app
        /// </summary>
        public static Timer tmrDestroy = new Timer(30000);
        /// <summary>
        /// Ticks once a second to count the return progress bar down; see tmrReturnTimer_Elapsed.
        /// </summary>
        public static Timer tmrReturnTimer = new Timer(1000);
        /// <summary>
        /// One-second cooldown used by tmrChatEnable.
        /// </summary>
        public static Timer tmrChat = new Timer(1000);

        public static ShareNameSpace.ShareRoom _ClientRoom = null;

        /// <summary>
        /// Starts on the login layout; the ClientRoom setter compares it with RoomStartGame to
        /// decide whether room rules are refreshed.
        /// </summary>
        public static int CurrentLayout = Resource.Layout.Login;
        public static RoomListAdapter roomListAdapter;
        public static ChatListAdapter roomChatAdapter;
        public static ChatListAdapter chatBoxAdapter;
        public static OfflineMessageAdapter OfflineMessages;
        public static OlineUsersAdapter OnlineUsers;
        public static List<ChatBoxUser> ChatBoxUsers;
        /// <summary>
        /// Works as a throttle. The first read starts the one-second tmrChat and returns true.
        /// Reads while it runs return false, and tmrChat_Elapsed stops it, so at most one true
        /// comes back per second.
        /// </summary>
        public static bool tmrChatEnable { get {
                if (tmrChat.Enabled) return false;
                tmrChat.Start();
                return true;
            } }
        public static PersonalListAdapter PersonalChatListAdapter;
        public static List<ChatBox> ChatBoxList;
        public static List<string> BlackList;

        public static bool FirstActivityCreated = false;

        public static string UserName = null;
        public static string PassWord = null;
        public static string NickName = null;
        public static string Mobile = null;
        public static string Age = null;
        public static string Sex = null;
        public static string Email = null;
        public static string City = null;
        public static string MsngrId = null;
        public static string Favoriets = null;
        public static int Other1 = 0;
        /// <summary>
        /// Passed to ShareFunctions for the admin and VIP checks.
        /// </summary>
        public static int GroupNumber = 5;

        public const string VoiceServerAddress = "voice.example";
        public static int ShowProfile;
        /// <summary>
        /// Four slots, one per seat.
        /// </summary>
        public static string[] GameCards = new string[4];
        /// <summary>
        /// Seat index 0 to 3 of this user in the room; set by ClientRoom and used by TurnNesbi.
        /// </summary>
        public static int MyTurn = 0;
        public static int HakemIndex = 0;
        public static string Hokmm = "D";
        public static string MyCards = null;
        public static bool IsWatching = false;
        public static int Wins;
        public static int Losts;
        public static int Disconnects;
        public static int _Score;
        public static int Score
        {
            get { return _Score; }
            set { _Score = value; }
        }
        public static ShareNameSpace.ShareRoom ClientRoom
        {
            // The seat lookup falls back to 0 when the user's name isn't among the four seats.
            set
            {
                MyTurn = 0;
                for (int i = 0; i < 4; i++)
                    if (value.UserNames[i] == UserName)
                    {
                        MyTurn = i;
                        break;
                    }
                _ClientRoom = value;
                // Room rules are pushed to the login activity only while the start-game layout is
                // showing.
                if (Hokm.CurrentLayout == HokmAndroid.Resource.Layout.RoomStartGame)
                    UI.actLoginActivity.SetRoomRules(value);
                // Host rights go to the room's host or to any account with admin access; IAmHost's
                // setter then enables or disables the rule-edit button.
                if (value.HostUserName == UserName || ShareNameSpace.ShareFunctions.HaveAdminAccess(Hokm.GroupNumber))
                {
                    Hokm.IAmHost = true;
                }
                else
                    Hokm.IAmHost = false;
                // Alerts when the room reaches four users, but only if the room-full box on the
                // login activity exists and is ticked.
                if (value.OnlineUsersCount == 4)
                    if (UI.actLoginActivity.chkRoomFull != null && UI.actLoginActivity.chkRoomFull.Checked)
                    {
                        Sound.Play(Sound.HokmSound.Invention);
                        // Android patterns alternate off and on durations in ms, starting with a
                        // wait, so this gives three 500 ms buzzes separated by 500 ms gaps.
                        Sound.Vibrate(new long[] { 500, 500, 500, 500, 500, 500 });
                        Notification n;
                        Intent myIntent = new Intent();
                        PendingIntent pendingIntent = PendingIntent.GetActivity(UI.actLoginActivity, 0, myIntent, 0);
                        // Before Honeycomb the legacy Notification constructor is used. Newer
                        // systems build through NotificationCompat on channel "CI2", which
                        // CreateNotificationChannel registers on API 26 and later.
                        if (Build.VERSION.SdkInt < BuildVersionCodes.Honeycomb)
                        {
                            n = new Notification(Resource.Drawable.icon, "اتاق پر شده است");
                            n.SetLatestEventInfo(UI.actLoginActivity, "حکم آنلاین", "اتاق پر شد", PendingIntent.GetActivity(UI.actLoginActivity, 0, UI.actLoginActivity.Intent, PendingIntentFlags.CancelCurrent));
                            n.Flags = NotificationFlags.AutoCancel | NotificationFlags.ShowLights | NotificationFlags.OngoingEvent;
                        }
                        else
                        {
                            n = new NotificationCompat.Builder(UI.actLoginActivity, "CI2")
                                .SetAutoCancel(true)
                                .SetContentIntent(pendingIntent)
                                .SetContentTitle("حکم آنلاین")
                                .SetNumber(1)
                                .SetSmallIcon(Resource.Drawable.icon)
                                .SetContentText("اتاق پر شده است")
                                .Build();
                        }
                        UI.ShowNotification(12, n);
                    }
                // Played on every room update, whether or not the room is full.
                Sound.Play(Sound.HokmSound.RoomUsersAndRules);
            }
        }

        public const byte Version = 4;
        

        /// <summary>
        /// Must run before the first notification on API 26 and later, since notifications there
        /// are posted to the "CI2" channel. The channel's sound is set to null because the app
        /// plays its own cues through Sound.
        /// </summary>
        public static void CreateNotificationChannel()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                return;
            }

            // Create the NotificationChannel, but only on API 26+ because
            // the NotificationChannel class is new and not in the support library
            string name = "All Notifications";
            string description = "All Notifications";
            NotificationChannel channel = new NotificationChannel("CI2", name, NotificationImportance.Default);
            channel.Description = description; 
            channel.SetSound(null, null);

            // Register the channel with the system; you can't change the importance
            // or other notification behaviors after this
            NotificationManager notificationManager = (NotificationManager)UI.actLoginActivity.GetSystemService(Android.Content.Context.NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }
        /// <summary>
        /// Needs UI.actLoginActivity, because Sound and the friends adapter are created on it. The
        /// timers are only wired here, not started.
        /// </summary>
        public static void Intialize()
        {
            UI.Intialize();
            Sound.Intialize();
            SettingActivity.InitializeSetting();
            tmrOnline.Elapsed += tmrOnline_Elapsed;
            tmrRefreshRoomList.Elapsed += tmrRefreshRoomList_Elapsed;
            tmrTurn.Elapsed += tmrTurn_Elapsed;
            tmrDestroy.Elapsed += tmrDestroy_Elapsed;
            tmrReturnTimer.Elapsed += tmrReturnTimer_Elapsed;
            tmrChat.Elapsed += tmrChat_Elapsed;
            roomListAdapter = new RoomListAdapter();
            roomChatAdapter = new ChatListAdapter();
            chatBoxAdapter = new ChatListAdapter();
            OfflineMessages = new OfflineMessageAdapter();
            OnlineUsers = new OlineUsersAdapter();
            ChatBoxUsers = new List<ChatBoxUser>();
            ChatBoxList = new List<ChatBox>();
            PersonalChatListAdapter = new PersonalListAdapter();
            BlackList = new List<string>();
            FriendsList = new ArrayAdapter<Friend>(UI.actLoginActivity, Android.Resource.Layout.SimpleListItem1);
         }

        private static void tmrChat_Elapsed(object sender, ElapsedEventArgs e)
        {
            tmrChat.Stop();
        }

        private static void tmrReturnTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed fires on a pool thread; the bar is changed on the UI thread.
            UI.actLoginActivity.RunOnUiThread(() =>
            {
                // For example, with ReturnTimeCounter at 3 the next ticks show 2, 1 and 0, and the
                // tick after that hides the bar and stops the timer. Because the check comes
                // first, the byte is never decremented below zero.
                if(ReturnTimeCounter == 0)
                {
                    UI.actLoginActivity.prgReturnTimer.Visibility = ViewStates.Invisible;
                    tmrReturnTimer.Enabled = false;
                    return;
                }
                ReturnTimeCounter--;
                UI.actLoginActivity.prgReturnTimer.Progress = ReturnTimeCounter;
            });
        }

        /// <summary>
        /// Fires 30 s after tmrDestroy is started and ends the process outright.
        /// </summary>
        private static void tmrDestroy_Elapsed(object sender, ElapsedEventArgs e)
        {
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }

        /// <summary>
        /// Acts as a one-shot: 1.5 s after it starts, it stops itself and lets Network read again.
        /// </summary>
        private static void tmrTurn_Elapsed(object sender, ElapsedEventArgs e)
        {
            tmrTurn.Stop();
            Network.EnableRead = true;
        }

        /// <summary>
        /// System.Timers.Timer repeats by default, so once started this asks for the room list
        /// every 60 s; tmrOnline likewise reports presence every 10 s.
        /// </summary>
        private static void tmrRefreshRoomList_Elapsed(object sender, ElapsedEventArgs e)
        {
            Commands.AskRoomList();
        }

        private static void tmrOnline_Elapsed(object sender, ElapsedEventArgs e)
        {
            Commands.IamOnline();
        }
        private static bool _IAmHost = false;
        public static bool IAmHost
        {
            get { return _IAmHost; }
            // Besides storing the value, the setter enables or disables the rule-edit button when
            // that button exists.
            set { _IAmHost = value; if (UI.actLoginActivity.btnEditRoomRules != null) UI.actLoginActivity.btnEditRoomRules.Enabled = value; }
        }

        /// <summary>
        /// Converts an absolute seat into one relative to this user, where 0 is the user and the
        /// rest follow around the table. For example, with MyTurn 2, Turn 1 gives -1, which wraps
        /// to 3, and Turn 3 gives 1.
        /// </summary>
        public static int TurnNesbi(int Turn)
        {
            int turn = Turn - MyTurn;
            if (turn < 0)
                turn += 4;
            return turn;
        }

        public static void OpenUrl(string Link)
        {
            Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(Link));
            intent.SetFlags(ActivityFlags.NewTask);
            UI.actLoginActivity.StartActivity(intent);
        }

        static int LogCount = 0;
        /// <summary>
        /// Write-only. Each assignment logs the text at debug level with the running counter as its
        /// tag, so entries carry tags 0, 1, 2 in order.
        /// </summary>
        public static string Log
        {
            set
            {
                Android.Util.Log.Debug((LogCount++).ToString(), value);
            }
        }

        /// <summary>
        /// Returns true at once for VIP members unless showanyway is set, and a null text gets the
        /// default message. Otherwise it shows a dialog whose confirm button opens the purchase
        /// link with the user name, password and where appended. It returns the current VIP state
        /// right away, not after any purchase.
        /// </summary>
        public static bool IsVIP(string text,string @where, bool showanyway = false)
        {
            if (text == null)
                text = "استفاده از این امکان فقط برای اعضای ویژه میسر است";
            if (ShareNameSpace.ShareFunctions.IsVip(Hokm.GroupNumber) && !showanyway)
            {
                return true;
            }
            UI.Ask("VIP", text, () => { OpenUrl(string.Format(ShareNameSpace.HokmLinks.GetLink(ShareNameSpace.Links.BuyPincode) + "&username={0}&password={1}&where={2}", Hokm.UserName, Hokm.PassWord,@where)); }, () => { }, "عضو ویژه شدن", "انصراف");
            return ShareNameSpace.ShareFunctions.IsVip(Hokm.GroupNumber);
        }

        public static void ExitApplication()
        {
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }

        /// <summary>
        /// A short cue: the ding sound plus one 200 ms vibration starting immediately.
        /// </summary>
        internal static void Ding()
        {
            Sound.Play(Sound.HokmSound.Ding);
            Sound.Vibrate(new long[] { 0, 200 });
        }

        public static ArrayAdapter<Friend> FriendsList;

        public static System.Collections.ArrayList RoomScores;
        public static int RoomUnreadMessageCount;
        /// <summary>
        /// Steps left on the return bar, counted down once a second by tmrReturnTimer; as a byte it
        /// holds 0 to 255.
        /// </summary>
        public static byte ReturnTimeCounter = 0;
        public static ShareNameSpace.RoomFilter RoomFilter;

        /// <summary>
        /// Opens the link inside ProfileActivity, passing it as the "url" extra.
        /// </summary>
        internal static void OpenUrlInHokmBrowser(string p)
        {
            var myIntent = new Intent(UI.actLoginActivity, typeof(ProfileActivity));
            myIntent.SetFlags(ActivityFlags.NoAnimation);
            myIntent.PutExtra("url", p);
            UI.actLoginActivity.StartActivityForResult(myIntent, Login.REQUEST_ALAKI);
        }
    }
}
