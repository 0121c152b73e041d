/*
 * Handlers for commands received from the server, each taking an ArrayList whose slot positions
 * and boxed types must match exactly what the sender wrote. They copy values into shared static
 * state on Hokm, update views on UI.actLoginActivity, switch its layout or start other activities,
 * and reply through Commands where a response is required. Lists arrive through separate handlers:
 * one clears the list and another appends one item per call. Game-screen views are touched only
 * after checking Hokm.CurrentLayout, because those views exist only in the GameStarted layout. Qu
 * and PopAndDo form a FIFO of deferred tasks that runs while AllowPopAndDo is true.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace HokmAndroid
{

    public class DoRecieveCommands
    {
        /// <summary>
        /// Shared FIFO of deferred work; PopAndDo runs the tasks in the order they were enqueued,
        /// calling Do() on each.
        /// </summary>
        public static Queue<Task> Qu=new Queue<Task>();
        /// <summary>
        /// Gate read before every dequeue: while false, PopAndDo returns and the tasks stay queued
        /// for a later call.
        /// </summary>
        public static bool AllowPopAndDo = true;

        /// <summary>
        /// Drains Qu recursively, one task per call level, until the queue is empty or the gate is
        /// closed. A task that clears AllowPopAndDo during Do() stops the drain before the next
        /// task. Stack depth grows with the number of queued tasks.
        /// </summary>
        public static void PopAndDo()
        {

            if (Qu.Count == 0) return;
            if (!AllowPopAndDo) return;
            var t = Qu.Dequeue();
            t.Do();
            PopAndDo();


        }


        public delegate void VoidDelegate();
        /// <summary>
        /// Persists login settings and then moves to the room list. The password is kept only when
        /// the save checkbox exists and is checked. The username is always saved.
        /// </summary>
        public static void LoginSuccessfull(ArrayList pars)
        {
            UI.DismissProgressDialog();
            var e = UI.actLoginActivity.GetSharedPreferences("hokm", FileCreationMode.Private).Edit();


            if (UI.actLoginActivity.chkSavePassword != null && UI.actLoginActivity.chkSavePassword.Checked)
            {
                e.PutString("password", Hokm.PassWord);
                e.PutBoolean("savepassword", true);
            }
            else
            {
                // Removing the key, rather than leaving it alone, means an earlier saved password
                // does not survive once the user unchecks the box.
                e.Remove("password");
                e.PutBoolean("savepassword", false);
            }
            
                e.PutString("username", Hokm.UserName);
                // Commit writes all the Put and Remove edits above in one step; without it none of
                // them would be stored.
                e.Commit();

                // Switching to the room list comes before AskFriendsList, so the replies land on
                // the room-list screen.
                UI.actLoginActivity.SetContentView(Resource.Layout.RoomList);
                Commands.AskFriendsList();
            RewardedAdClass.LoadIfIsNeeded();
        
        }

        /// <summary>
        /// l[0] is a jagged string array with one row per message. The first two strings of a row
        /// go straight into OfflineMessage, and the third is a date string converted by ToDateTime
        /// and then ToPersianDate. An empty array still clears the list and opens the activity.
        /// </summary>
        public static void OfflineMessage(ArrayList l)
        {
            var ms = l[0] as string[][];
            Hokm.OfflineMessages.ClearItems();
            for (var i = 0; i < ms.Length; i++)
                Hokm.OfflineMessages.AddItem(new OfflineMessage(ms[i][0], ms[i][1], ShareNameSpace.HokmDateTime.ToPersianDate(ShareNameSpace.HokmDateTime.ToDateTime(ms[i][2]))));
            var f = new Intent(UI.actLoginActivity, typeof(OfflineMessagesActivity));
  
            UI.actLoginActivity.StartActivityForResult(f, Login.REQUEST_ALAKI);
        }
        /// <summary>
        /// pars[0] is the title, pars[1] the text and pars[2] a URI that is opened with ActionView
        /// when the notification is tapped. The default notification ringtone is played through the
        /// active activity.
        /// </summary>
        public static void ShowBallon(ArrayList pars)
        {

            //اگر یوزر کلیک بر روی دریافت پیام را زد درین صورت به سایت مورد نظر هدایت می شود
            Notification notification = new Notification(Resource.Drawable.logo, (string)pars[0]);
            // OneShot makes the pending intent usable only once.
            PendingIntent pintent = PendingIntent.GetActivity(UI.actLoginActivity, 0, new Intent(Intent.ActionView, Android.Net.Uri.Parse((string)pars[2])), PendingIntentFlags.OneShot);
            notification.SetLatestEventInfo(UI.actLoginActivity, (string)pars[0], (string)pars[1], pintent);
            notification.Flags = NotificationFlags.AutoCancel | NotificationFlags.ShowLights | NotificationFlags.OnlyAlertOnce;
            notification.LedARGB = System.Drawing.Color.White.ToArgb();
            notification.LedOffMS = 500;
            notification.LedOnMS = 500;

            // On Honeycomb or newer, the legacy Notification built above is thrown away and
            // replaced by a NotificationCompat one on channel "CI2" with the same title, text,
            // intent and lights. Older devices keep the legacy object.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Honeycomb)
                notification = new Android.Support.V4.App.NotificationCompat.Builder(UI.actLoginActivity, "CI2")
                          .SetAutoCancel(true)
                             .SetOnlyAlertOnce(true)
                          .SetContentIntent(pintent)
                          .SetContentTitle((string)pars[0])
                          .SetSmallIcon(Resource.Drawable.logo)
                          .SetLights(System.Drawing.Color.White.ToArgb(), 500, 500)
                          .SetContentText((string)pars[1])
                          .Build();

            // Every balloon passes the same id, 13.
            UI.ShowNotification(13, notification);
            MediaPlayer.Create((Context)UI.activeActivity, RingtoneManager.GetDefaultUri(RingtoneType.Notification)).Start();
        }

        /// <summary>
        /// Re-enabling the login button lets the user try again after the failure dialog.
        /// </summary>
        public static void LoginFailed(ArrayList pars)
        {
            UI.DismissProgressDialog();
            UI.ShowAlertDialog((string)pars[0]);
            UI.actLoginActivity.btnLogin.Enabled = true;
        }
        internal static void Test(ArrayList pars)
        {
        }
        /// <summary>
        /// A fixed sixteen-slot layout. Unboxing needs the exact boxed type, so a slot holding, for
        /// example, a boxed byte where (int) is used throws InvalidCastException.
        /// </summary>
        public static void ClientInto(ArrayList pars)
        {
            Hokm.UserName = (string)pars[0];
            Hokm.NickName = (string)pars[1];
            Hokm.Email = (string)pars[2];
            Hokm.Mobile = (string)pars[3];
            Hokm.Score = (int)pars[4];
            Hokm.Wins = (int)pars[5];
            Hokm.Losts = (int)pars[6];
            Hokm.Disconnects = (int)pars[7];
            Hokm.Age = (string)pars[8];
            Hokm.Sex = (string)pars[9];
            Hokm.GroupNumber = (int)pars[10];
            Hokm.ShowProfile = (int)pars[11];
            Hokm.City = (string)pars[12];
            Hokm.MsngrId = ((string)pars[13]);
            Hokm.Favoriets = (string)pars[14];
            Hokm.Other1=(int)pars[15];
        }

        public static void ClearRoomList(ArrayList l)
        {
           
                Hokm.roomListAdapter.Clear();
            
        }
        public static void ClearOnlieUsersList(ArrayList l)
        {
           
                Hokm.OnlineUsers.Clear();
                // The count label is recomputed right after clearing, so it never shows the old
                // total.
                UI.actOnlineUsers.btnRefresh.Text = string.Format("تازه سازی لیست اعضای آنلاین (تعداد: {0})", Hokm.OnlineUsers.Count);
            
        }

        /// <summary>
        /// One room is appended per call. An ad load is also requested on each room received.
        /// </summary>
        public static void RoomList(ArrayList l)
        {
            RewardedAdClass.LoadIfIsNeeded();
            Hokm.roomListAdapter.AddItem((ShareNameSpace.ShareRoom)l[0]);
            
        }

        public static void OnlineUsersList(ArrayList l)
        {
            var u = (ShareNameSpace.ShareClient)l[0];
                Hokm.OnlineUsers.AddItem(u);
            UI.actOnlineUsers.btnRefresh.Text = string.Format("تازه سازی لیست اعضای آنلاین (تعداد: {0})", Hokm.OnlineUsers.Count);
        }

        public static void SendRommUsersAndRules(ArrayList l)
        {
            Hokm.ClientRoom = (ShareNameSpace.ShareRoom)l[0];
        }
        public static void FriendsList(ArrayList l)
        {
            // l[1] must be a boxed byte. The adapter is notified only when the friend list
            // activity is the active one, matched by Code.
            Hokm.FriendsList.Add(new Friend((string)l[0], (byte)l[1]));
        
            if (UI.actFriendList != null && UI.activeActivity.Code == UI.actFriendList.Code)
            {
                Hokm.FriendsList.NotifyDataSetChanged();
                
            }
        }
/// <summary>
/// Enters a room as a player, which is why IsWatching is reset, in contrast to JoinWatch.
/// </summary>
internal static void JoinToRoom(ArrayList l)
		{
             
                  UI.actLoginActivity.SetContentView(Resource.Layout.RoomStartGame);
                  Hokm.ClientRoom=((ShareNameSpace.ShareRoom)l[0]);
                Hokm.IsWatching = false;
			
		}

        internal static void ProfileInformation(ArrayList l)
        {
            var intent = new Intent(UI.actLoginActivity, typeof(ProfileActivity));
            intent.SetFlags(ActivityFlags.NewTask);
            intent.PutExtra("profile", (string)l[0]);
            UI.actLoginActivity.StartActivityForResult(intent, Login.REQUEST_ALAKI);
        }
/// <summary>
/// Slots: username, nickname, room name, message, int code, sbyte watch flag. With auto-decline on,
/// a DeclineJoin reply is sent only when the watch flag is 0. For any other flag the toast is still
/// shown and the method returns without a reply.
/// </summary>
internal static void InviteToRoom(ArrayList l)
		{
			if(SettingActivity.stDeclineJoin)
            {
                if ((sbyte)l[5] == 0)
                    Commands.DeclineJoin((int)l[4], SettingActivity.stDeclineMessage);
                UI.ShowToast("دعوت دریافت شده به صورت خودکار رد شد", ToastLength.Short);
                return;
            }
            var intent = new Intent(UI.actLoginActivity, typeof(AnswerInviteActivity));
            intent.PutExtra("username", (string)l[0]);
            intent.PutExtra("nickname", (string)l[1]);
            intent.PutExtra("roomname", (string)l[2]);
            intent.PutExtra("message", (string)l[3]);
            intent.PutExtra("code", (int)l[4]);
            intent.PutExtra("watch", (sbyte)l[5]);
            UI.actLoginActivity.StartActivityForResult(intent, Login.REQUEST_ALAKI);
		}
internal static void KickFromRoom(ArrayList l)
		{
			
                  UI.ShowAlertDialog("شما توسط میزبان از اتاق اخراج شدید");
                  
			UI.actLoginActivity.SetContentView(Resource.Layout.RoomList);
		}
/// <summary>
/// Stores the first hand and opens SelectHokmActivity.
/// </summary>
internal static void Cards5(ArrayList l)
        {
            Hokm.MyCards = (string)l[0];
            UI.StartActivityForResult(new SelectHokmActivity());
        }
        /// <summary>
        /// l holds four scores and is kept whole in Hokm.RoomScores. With an even MyTurn, our team
        /// is l[1]/l[0]; with an odd MyTurn, the two pairs swap. Example: l = [7,3,7,5] and MyTurn
        /// 2 shows "ours 3/7, opponent 5/7", while MyTurn 1 shows the reverse. The four trick
        /// images are then hidden.
        /// </summary>
        internal static void RoomScores(ArrayList l)
        {
            Hokm.RoomScores = l;
            if (Hokm.CurrentLayout == Resource.Layout.GameStarted)
            {
                if (Hokm.MyTurn % 2 == 0)
                    UI.actLoginActivity.lblRoomScores.Text = string.Format("امتیاز ما: {0}/{1} امتیاز حریف: {2}/{3}", l[1], l[0], l[3], l[2]);
                else
                    UI.actLoginActivity.lblRoomScores.Text = string.Format("امتیاز ما: {0}/{1} امتیاز حریف: {2}/{3}", l[3], l[2], l[1], l[0]);

                UI.actLoginActivity.imgCard0.Visibility = ViewStates.Invisible;
                UI.actLoginActivity.imgCard1.Visibility = ViewStates.Invisible;
                UI.actLoginActivity.imgCard2.Visibility = ViewStates.Invisible;
                UI.actLoginActivity.imgCard3.Visibility = ViewStates.Invisible;
            }
        }

        internal static void YourCards(ArrayList l)
        {
            Hokm.MyCards = (string)l[0];
            UI.actLoginActivity.ShowMyCards();
            
        }

        /// <summary>
        /// l[0] is a seat number and l[1] a card name. The card is stored in GameCards[l[0] % 4]
        /// and drawn in the slot chosen by TurnNesbi. Slot 0 is the local player's own card, which
        /// is also removed from MyCards and from the hand views. Once all four slots are visible,
        /// the trick is complete.
        /// </summary>
        internal static void AnjameHarekat(ArrayList l)
        {
            int nesbi = Hokm.TurnNesbi((int)l[0]);
            Hokm.GameCards[(int)l[0] % 4] = (string)l[1];
            switch (nesbi)
            {
                case 0:
                    UI.actLoginActivity.imgCard0.SetImageResource(Login.GetResourceIdByResourceName((string)l[1]));
                    UI.actLoginActivity.imgCard0.Visibility = ViewStates.Visible;
                    // Replace removes every occurrence of the card name from the MyCards string.
                    Hokm.MyCards = Hokm.MyCards.Replace((string)l[1], "");
                    // The break after the first tag match hides a single hand view, even if two
                    // views carried the same tag.
                    foreach(ImageView v in UI.actLoginActivity.MyCards)
                        if ((string)v.Tag == (string)l[1])
                    {
                        v.Visibility = ViewStates.Gone;
                        break;
                    }
                    break;
                case 1:
                    UI.actLoginActivity.imgCard1.SetImageResource(Login.GetResourceIdByResourceName((string)l[1]));
                    UI.actLoginActivity.imgCard1.Visibility = ViewStates.Visible;
                    break;
                case 2: 
                    UI.actLoginActivity.imgCard2.SetImageResource(Login.GetResourceIdByResourceName((string)l[1]));
                    UI.actLoginActivity.imgCard2.Visibility = ViewStates.Visible;
                    break;
                case 3:
                    UI.actLoginActivity.imgCard3.SetImageResource(Login.GetResourceIdByResourceName((string)l[1]));
                    UI.actLoginActivity.imgCard3.Visibility = ViewStates.Visible;
                    break;
                // When TurnNesbi gives a value outside 0 to 3, l[0] - 4 picks the slot directly;
                // for example, l[0] = 6 shows imgCard2. Other values show nothing.
                default:
                    switch((int)l[0]-4)
                    {
                        case 0:
                            UI.actLoginActivity.imgCard0.SetImageResource(Login.GetResourceIdByResourceName((string)l[1]));
                            UI.actLoginActivity.imgCard0.Visibility = ViewStates.Visible;
                            break;
                        case 1:
                            UI.actLoginActivity.imgCard1.SetImageResource(Login.GetResourceIdByResourceName((string)l[1]));
                            UI.actLoginActivity.imgCard1.Visibility = ViewStates.Visible;
                            break; 
                        case 2:
                            UI.actLoginActivity.imgCard2.SetImageResource(Login.GetResourceIdByResourceName((string)l[1]));
                            UI.actLoginActivity.imgCard2.Visibility = ViewStates.Visible;
                            break;
                        case 3:
                            UI.actLoginActivity.imgCard3.SetImageResource(Login.GetResourceIdByResourceName((string)l[1]));
                            UI.actLoginActivity.imgCard3.Visibility = ViewStates.Visible;
                            break;
                    }
                    break;
            }
            if(UI.actLoginActivity.imgCard0.Visibility == ViewStates.Visible  && UI.actLoginActivity.imgCard1.Visibility == ViewStates.Visible && UI.actLoginActivity.imgCard2.Visibility == ViewStates.Visible && UI.actLoginActivity.imgCard3.Visibility == ViewStates.Visible)
             {
                // With all four cards down, reading is switched off and tmrTurn is started.
                // GameCards is reset to null so the next trick starts empty. The images themselves
                // stay visible here.
                Network.EnableRead = false;
                Hokm.tmrTurn.Start();
                for (var i = 0; i < 4; i++)
                    Hokm.GameCards[i] = null;
            }
            Sound.Play(Sound.HokmSound.Card);
        }

        internal static void UAreHost(ArrayList l)
        {
            Hokm.IAmHost = true;
        }

        /// <summary>
        /// Clears room chat and its unread count, then shows the game layout. ClientRoom is
        /// refreshed from _ClientRoom only when _ClientRoom is set.
        /// </summary>
        internal static void StartGame(ArrayList l)
        {
            Hokm.roomChatAdapter.ClearItems();
            Hokm.RoomUnreadMessageCount = 0;
            UI.actLoginActivity.SetContentView(Resource.Layout.GameStarted);
            if (Hokm._ClientRoom != null)
                Hokm.ClientRoom = Hokm._ClientRoom;

        }


        /// <summary>
        /// A null l means "reapply the current hakem": the name is taken from
        /// _ClientRoom.UserNames[HakemIndex]. All four tags are hidden first. HakemIndex is updated
        /// on a name match even when the game layout is not shown, but a tag is made visible only
        /// on that layout. If no seat matches, every tag stays hidden.
        /// </summary>
        internal static void Hakem(ArrayList l)
        {
            string HakemName = l == null ? Hokm._ClientRoom.UserNames[Hokm.HakemIndex] : (string)l[0];
            Hokm.Log = HakemName + " Setting Hakem" + (l == null).ToString();

           
                UI.actLoginActivity.imgTag0.Visibility = ViewStates.Invisible;
                UI.actLoginActivity.imgTag1.Visibility = ViewStates.Invisible;
                UI.actLoginActivity.imgTag2.Visibility = ViewStates.Invisible;
                UI.actLoginActivity.imgTag3.Visibility = ViewStates.Invisible;
                for (var i = 0; i < 4; i++)
                    if (Hokm._ClientRoom.UserNames[i] == HakemName)
                    {
                        int nesbi = Hokm.TurnNesbi(i);
                        Hokm.HakemIndex = i;
                        if (Hokm.CurrentLayout != Resource.Layout.GameStarted)
                            return;
                        Hokm.Log = HakemName + " Nesbi:" + nesbi.ToString();
                        switch (nesbi)
                        {
                            case 0:
                                UI.actLoginActivity.imgTag0.Visibility = ViewStates.Visible;
                                break;
                            case 1:
                                UI.actLoginActivity.imgTag1.Visibility = ViewStates.Visible;
                                break;
                            case 2:
                                UI.actLoginActivity.imgTag2.Visibility = ViewStates.Visible;
                                break;
                            case 3:
                                UI.actLoginActivity.imgTag3.Visibility = ViewStates.Visible;
                                break;
                        }
                        break;

                    }
               

        }

        internal static void UserCanEarnFreeLazemByWatchingRewardedAds(ArrayList l)
        {
            // Only a flag of 1 opens the earn screen; any other byte shows the disabled message.
            if ((byte)l[0] == 1)
            {
                var intent = new Intent(UI.actLoginActivity, typeof(EarnFreeLazemActivity));
                UI.actLoginActivity.StartActivityForResult(intent, Login.REQUEST_ALAKI);
            }
            else
            {
                UI.ShowAlertDialog("در حال حاضر به دست آوردن لازم رایگان غیرفعال است");
            }
        }

        /// <summary>
        /// l[0] is added to the score and may lower it. The dialog shows GetScoreForTheLevel(level
        /// + 1) - Score; for example, score 1200 with a next threshold of 1500 shows 300. The
        /// layout change and dialog happen before the ad step.
        /// </summary>
        internal static void ProcessScores(ArrayList l)
        {
            Hokm.Score += (int)l[0];
            var message = (string)l[1];
            int currentLevel = ShareNameSpace.ShareFunctions.GetLevelByScore(Hokm.Score);
            UI.actLoginActivity.SetContentView(Resource.Layout.RoomStartGame);
            UI.ShowAlertDialog("امتیاز", string.Format("امتیاز شما: {0}" + Environment.NewLine + "امتیاز لازم تا سطح بعدی: {1}" + Environment.NewLine + "{2}", Hokm.Score, ShareNameSpace.ShareFunctions.GetScoreForTheLevel(currentLevel + 1) - Hokm.Score, message));


            // The empty catch keeps an ad failure from escaping the handler after the score has
            // already been applied.
            try
            {
                if (UI.actLoginActivity.InterstitialAd != null && UI.actLoginActivity.InterstitialAd.IsLoaded)
                {
                    
                    UI.actLoginActivity.InterstitialAd.Show();
                    
                    UI.ShowToast("برای حذف تبلیغات می توانید عضو ویژه شوید", ToastLength.Long);
                }
            }
            catch
            {

            }

        }

        internal static void MessageInRoom(ArrayList l)
        {
            Hokm.roomChatAdapter.AddItem(new BoxMessage((string)l[0], Android.Graphics.Color.White, false));
            Hokm.roomChatAdapter.NotifyDataSetChanged();
            Hokm.RoomUnreadMessageCount = Hokm.RoomUnreadMessageCount + 1;
            // btnRoomChat exists only in some layouts, so the counter label is updated only when
            // it is present. The count itself always increases.
            if (UI.actLoginActivity.btnRoomChat != null)
                UI.actLoginActivity.btnRoomChat.Text = string.Format("اتاق گفتگو ({0})", Hokm.RoomUnreadMessageCount);
            Sound.Play(Sound.HokmSound.GameChat);
        }
        internal static void MessageInChatBox(ArrayList l)
        {
            // Slots 0 to 2 are RGB bytes and slot 3 is the text.
            Hokm.chatBoxAdapter.AddItem(new BoxMessage((string)l[3], Android.Graphics.Color.Rgb((byte)l[0], (byte)l[1], (byte)l[2]), false));
            Hokm.chatBoxAdapter.NotifyDataSetChanged();
        }
        internal static void ChatBoxList(ArrayList l)
        {
            var C = new ChatBox();
            C.Name = (string)l[0];
            C.Count = (int)l[1];
            Hokm.ChatBoxList.Add(C);
        }

        internal static void Hokmm(ArrayList l)
        {
            // An empty trump name is ignored entirely, so the previous value and image stay.
            if ((string)l[0] == "") return;
            if (Hokm.CurrentLayout == Resource.Layout.GameStarted)
                UI.actLoginActivity.imgHokm.SetImageResource(Login.GetResourceIdByResourceName((string)l[0]));
            // The value is stored even when the image cannot be updated because the game layout is
            // not shown.
            Hokm.Hokmm = (string)l[0];
        }

        internal static void ShowTahDast(ArrayList l)
        {
        }
        internal static void MessageFromServer(ArrayList l)
        {
            UI.ShowAlertDialog((string)l[0]);
        }
        internal static void YouAreNotVIP(ArrayList l)
        {
            Hokm.IsVIP(null,"unknown",true);
        }
        internal static void JoinFailed(ArrayList l)
        {
            UI.ShowAlertDialog((string)l[0]);
        }
        internal static void OpenUrl(ArrayList l)
        {
            Hokm.OpenUrl((string)l[0]);
        }
        internal static void Log(ArrayList l)
        {
        }
        internal static void Emotion(ArrayList l)
        {
        }
        internal static void ClearChatRoomList(ArrayList l)
        {
                Hokm.ChatBoxList.Clear();
            
        }

        internal static void ClearChatBoxText(ArrayList l)
        {
           
                Hokm.chatBoxAdapter.ClearItems();
                Hokm.chatBoxAdapter.NotifyDataSetChanged();
            
        }

        internal static void ClearBlackList(ArrayList l)
        {
            Hokm.BlackList.Clear();
        }

        /// <summary>
        /// Enters a room as a spectator. A byte of 0 in l[0] shows the pre-game layout, and
        /// anything else shows the game layout. MyCards is cleared. Any other activity in front is
        /// finished, so the login activity with its new layout becomes visible.
        /// </summary>
        internal static void JoinWatch(ArrayList l)
        {
            Hokm.IsWatching = true;
            Hokm.ClientRoom = (ShareNameSpace.ShareRoom)l[1];
            Hokm.MyCards = null;
            if ((byte)l[0] == 0)
                UI.actLoginActivity.SetContentView(Resource.Layout.RoomStartGame);
            else
                UI.actLoginActivity.SetContentView(Resource.Layout.GameStarted);
            if (UI.activeActivity.Code != UI.actLoginActivity.Code)
                ((Activity)UI.activeActivity).Finish();
        }
        internal static void DLFile(ArrayList l)
        {
        }

        internal static void ClearFriendsList(ArrayList l)
        {
           
                Hokm.FriendsList.Clear();
           
        }
        internal static void InfractionReport(ArrayList l)
        {
        }

        internal static void StartReturnTimer(ArrayList l)
        {
           

            // The countdown starts at the room's ReturnTime. The progress bar is shown and scaled
            // only when it exists in the current layout, while the timer starts regardless.
            Hokm.ReturnTimeCounter =  Hokm._ClientRoom.ReturnTime;
            if (UI.actLoginActivity.prgReturnTimer != null)
            {
                UI.actLoginActivity.prgReturnTimer.Visibility = ViewStates.Visible;
                UI.actLoginActivity.prgReturnTimer.Max = Hokm._ClientRoom.ReturnTime;
            }
            Hokm.tmrReturnTimer.Start();
        }

        internal static void StopReturnTimer(ArrayList l)
        {
            if (UI.actLoginActivity.prgReturnTimer != null)
            {
                UI.actLoginActivity.prgReturnTimer.Visibility = ViewStates.Invisible;
            }
            // The timer is stopped even when no progress bar is present.
            Hokm.tmrReturnTimer.Stop();
        }

        /// <summary>
        /// Slots 0 to 2 are RGB bytes, 3 is the sender and 4 the text. With private chat disabled,
        /// a fixed reply is sent and the message is dropped. Otherwise the sender's chat is found
        /// or created and the message is appended.
        /// </summary>
        public static void PersonalMessage(ArrayList l)
        {
            
            string username = (string)l[3],msg= (string)l[4];
            var color = Android.Graphics.Color.Rgb((byte)l[0], (byte)l[1], (byte)l[2]);

            
            // The automatic answer is not answered again, or two such clients would answer each other
            // for ever.
            if (SettingActivity.stDisablePV && msg != "گفتگوی خصوصی خود را بسته است")
            {
                Commands.SendPersonalMessage(username, "گفتگوی خصوصی خود را بسته است", System.Drawing.Color.Red);
                return;
            }
            
            PersonalChat C = Hokm.PersonalChatListAdapter.Contain(username);
            if (C == null)
            {
                C = new PersonalChat(username);
                Hokm.PersonalChatListAdapter.AddItem(C);
            }

            
            C.chatlistadapter.AddItem(new BoxMessage(msg,color  , false));
            
            if ((msg).Contains("Buzz!!"))
            {
                Sound.Play(Sound.HokmSound.Buzz);
            }
            // True when the active screen is not a private chat, or is a private chat with another
            // user (compared case-insensitively). Only then are a notification raised and the
            // unread count raised.
            if (UI.activeActivity.GetType() == typeof(PersonalChatActivity) && ((PersonalChatActivity)UI.activeActivity).Username.ToLower() != username.ToLower()
                || UI.activeActivity.GetType() != typeof(PersonalChatActivity))
            {
                // A buzz already played its own sound, so the ordinary message sound is skipped
                // for it.
                if (!msg.Contains("Buzz!!"))
                    Sound.Play(Sound.HokmSound.PersonalMessage);
                var intent = new Intent(UI.actLoginActivity, typeof(PersonalChatActivity));
                 intent.PutExtra("username", username);
                var pintent = PendingIntent.GetActivity(UI.actLoginActivity, 2, intent, PendingIntentFlags.UpdateCurrent);
                Notification notification = new Notification(Resource.Drawable.logo, "پیام خصوصی از " + username);

                    notification.LedARGB = System.Drawing.Color.White.ToArgb();
                    notification.LedOffMS = 500;
                    notification.LedOnMS = 500;
                    
                    notification.Flags = NotificationFlags.AutoCancel | NotificationFlags.ShowLights;
                    notification.SetLatestEventInfo(UI.actLoginActivity, "پیام خصوصی از " + username, msg, pintent);
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Honeycomb)
                        notification = new Android.Support.V4.App.NotificationCompat.Builder(UI.actLoginActivity, "CI2")
                           .SetAutoCancel(true)
                            .SetContentIntent(pintent)
                           .SetContentTitle("پیام خصوصی از " + username)
                           .SetSmallIcon(Resource.Drawable.logo)
                           .SetLights(System.Drawing.Color.White.ToArgb(), 500, 500)
                           .SetContentText(msg)
                           .Build();
                
                // The id comes from the username hash, so within one run each sender has one
                // notification that is updated rather than stacked.
                UI.ShowNotification(C.Username.GetHashCode(), notification);
                C.UnreadCount = C.UnreadCount + 1;
            }

            Hokm.PersonalChatListAdapter.NotifyDataSetChanged();

        }

        internal static void BlackList(ArrayList l)
        {
            Hokm.BlackList.Add((string)l[0]);
        }

        internal static void Ding(ArrayList l)
        {
            Hokm.Ding();
        }


        internal static void OpenForm(ArrayList l)
        {
            UI.actLoginActivity.SetContentView((int)l[0]);
        }



        internal static void OpenUrlInHokmBrowser(ArrayList l)
        {
            Hokm.OpenUrlInHokmBrowser((string)l[0]);
        }

        /// <summary>
        /// Resets the member list, the messages and the Kick flag before opening the chat box
        /// screen. AddUserToChatBox then refills the members one per call.
        /// </summary>
        internal static void ClearChatBoxUsers(ArrayList l)
        {
            Hokm.ChatBoxUsers.Clear();
            Hokm.chatBoxAdapter.ClearItems();
            ChatBoxActivity.Kick = false;

            var intent = new Intent(UI.actLoginActivity, typeof(ChatBoxActivity));

            UI.actLoginActivity.StartActivityForResult(intent, Login.REQUEST_ALAKI);

        }

        internal static void AddUserToChatBox(ArrayList l)
        {
            var cbu = new ChatBoxUser((int)l[0],(string)l[1],(string)l[2]);
            Hokm.ChatBoxUsers.Add(cbu);
        }

        internal static void RemoveUserFromChatBox(ArrayList l)
        {
            var cbc = (int)l[0];
            // Only the first entry with a matching Code is removed; if none matches, nothing
            // changes.
            for (var i = 0; i < Hokm.ChatBoxUsers.Count; i++)
                if (Hokm.ChatBoxUsers[i].Code == cbc)
                {
                    Hokm.ChatBoxUsers.RemoveAt(i);
                    return;
                }
        }

        internal static void KickFromChatRoom(ArrayList l)
        {
            // The flag is set even when the chat box is not in front; the activity is finished
            // only when it is the active one.
            ChatBoxActivity.Kick = true;
            if(typeof(ChatBoxActivity) == UI.activeActivity.GetType())
            ((Activity)UI.activeActivity).Finish();
        }

        internal static void NewVersionAvailableAndCantContinue(ArrayList l)
        {
            var Msg = (string)l[0];
            var URL = (string)l[1];
            UI.ShowAlertDialog("به روز رسانی", Msg);
            Hokm.OpenUrl(URL);
            // The exit runs on a separate thread after a 5000 ms sleep. This lets the handler
            // return at once, so the dialog and the URL open first.
            new System.Threading.Thread(new System.Threading.ThreadStart(delegate ()
            {
                System.Threading.Thread.Sleep(5000);
                Hokm.ExitApplication();
            })).Start();
        }
        internal static void NewVersionAvailable(ArrayList l)
        {
            var Msg = (string)l[0];
            var URL = (string)l[1];
            // Optional update: confirming opens the URL, and cancelling does nothing.
            UI.Ask("به روز رسانی", Msg, delegate
            {
                Hokm.OpenUrl(URL);
            }, delegate { }, "تایید", "لغو");
        }

        internal static void MicTextInBox(ArrayList l)
        {
            Hokm.chatBoxAdapter.AddItem(new BoxMessage((string)l[0], Android.Graphics.Color.Rgb(140, 50, 120), true));
            Hokm.chatBoxAdapter.NotifyDataSetChanged();
        }

        internal static void ShowToast(ArrayList l)
        {
            // l[1] values above 2000 choose a long toast, and anything else chooses a short one.
            UI.ShowToast(l[0].ToString(), (int)l[1] > 2000 ? ToastLength.Long : ToastLength.Short);
                
        }

        internal static void YouAreNotVIPWithString(ArrayList l)
        {
            Hokm.IsVIP((string)l[0], "unknown",true );
        }

        internal static void QA(ArrayList l)
        {
            var msg = (string)l[0];
            var title = (string)l[1];
            var yesbutton = (string)l[2];
            var nobutton = (string)l[3];
            var code = (int)l[4];
            // The server's code is sent back with true for the yes button and false for the no
            // button.
            UI.Ask(title, msg, delegate
            {
                Commands.AnswerQA(code, true);
            }, delegate { Commands.AnswerQA(code, false); }, yesbutton, nobutton);
        }

        internal static void YouAreNotVIPWithStringAndWhere(ArrayList l)
        {
            Hokm.IsVIP((string)l[0], (string)l[1], true);
        }
    }
}
