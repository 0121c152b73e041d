/*
 * Runs the lobby chat box. The message list is bound to an adapter held on Hokm and this screen is
 * stored in UI.actChatBox. A message is sent only when the box is non-empty and Hokm.tmrChatEnable
 * is true. The options menu opens the settings, online users and custom command screens, opens a
 * link, or connects to and disconnects from the voice server. Voice data reaches listen as raw
 * bytes, which are written to a streaming AudioTrack that is released when the screen is
 * destroyed. Back disconnects voice and tells the server the player has left.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Gms.Ads;
using System;
using System.Text;

using Android.Views;
using Android.Views.InputMethods;
using ShareNameSpace;
using Android.Media;
using Android.Content;

namespace HokmAndroid
{
    [Activity(Label = "اتاق گفتگو", Icon = "@drawable/enablechat")]
    public class ChatBoxActivity : HokmActivity
    {
        /// <summary>
        /// Item ids are the enum values 0 to 5 in declaration order; the menu's display order
        /// differs, with ChatBoxOnlineUsers shown second.
        /// </summary>
        enum MenuItem
        {
            Setting = 0,
            ConnectToVoiceServer,
            DisconnectFromVoiceServer,
            ChatBoxOnlineUsers,
            SendCustomCommandToServer,
            SendAbleCommands
        }

        Button btnSend;
        EditText txtMessage;
        public ListView lstChatl;
        /// <summary>
        /// Set when the player is kicked from the chat room: while it is true, every resume of this
        /// screen closes it straight away. Opening a new chat box sets it back to false.
        /// </summary>
        public static bool Kick = false;

        protected override void OnResume()
        {
            // Finish only asks for the screen to close, so base.OnResume must still be called, as
            // Android requires of every lifecycle override.
            if (Kick)
                Finish();
            base.OnResume();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.ChatBox);
            
            btnSend = FindViewById<Button>(Resource.Id.btnSend);
            btnSend.Click += new EventHandler(btnSend_Click);

            txtMessage = FindViewById<EditText>(Resource.Id.txtMessage);
            lstChatl = FindViewById<ListView>(Resource.Id.lstChat);
            // The adapter lives on Hokm rather than on this activity, so messages it already holds
            // appear again when the chat box is reopened.
            lstChatl.Adapter = Hokm.chatBoxAdapter;

            UI.actChatBox = this;
            UI.ShowToast("از طریق منو می توانید به سرور صوتی متصل شوید", ToastLength.Short);

            var mAdView = FindViewById<AdView>(Resource.Id.adView);
            AdRequest adRequest = new AdRequest.Builder().Build();
            mAdView.LoadAd(adRequest);
        }


        /// <summary>
        /// Only this path sends LeaveChatBox; a screen closed by Finish after a kick does not reach
        /// it.
        /// </summary>
        public override void OnBackPressed()
        { 
            VoiceServer.Disconnect();
            Commands.LeaveChatBox();
            base.OnBackPressed();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void OnDestroy()
        {
            // Frees the native audio resources held by the track that was created with this
            // activity.
            audioTrack.Release();
            base.OnDestroy();
        }

        void btnSend_Click(object sender, EventArgs e)
        {
            // Empty text, or chat disabled by tmrChatEnable, sends nothing and leaves the text in
            // the box.
            if (this.txtMessage.Text != "" && Hokm.tmrChatEnable)
            { 
                Commands.SendMessageToLabi(txtMessage.Text, SettingActivity.stmyColor);
                this.txtMessage.Text = "";
            }
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            menu.Add(0, (int)MenuItem.Setting, 0, "تنظیمات");
            menu.Add(0, (int)MenuItem.ChatBoxOnlineUsers, 1, "حاضرین اتاق گفتگو");
            menu.Add(0, (int)MenuItem.ConnectToVoiceServer, 2, "اتصال به سرور صوتی");
            menu.Add(0, (int)MenuItem.DisconnectFromVoiceServer, 3, "قطع ارتباط با سرور صوتی");
            menu.Add(0, (int)MenuItem.SendCustomCommandToServer, 4, "ارسال دستور به سرور");
            menu.Add(0, (int)MenuItem.SendAbleCommands, 5, "دستورات قابل ارسال به سرور");
            return true;
        }

        public override bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            MenuItem menuItem = (MenuItem)item.ItemId;
            switch (menuItem)
            {
                case MenuItem.Setting:
                    var intent = new Intent(this, typeof(SettingActivity));
                    StartActivityForResult(intent, ChatBoxUsersListActivity.REQUEST_ALAKI);
                    break;
                case MenuItem.ConnectToVoiceServer:
                    ConnectToVoiceServer();
                    break;
                case MenuItem.DisconnectFromVoiceServer:
                    VoiceServer.Disconnect();
                    break;
                case MenuItem.ChatBoxOnlineUsers:
                    var intent2 = new Intent(this, typeof(ChatBoxUsersListActivity));
                    StartActivityForResult(intent2, ChatBoxUsersListActivity.REQUEST_ALAKI);
                    break;
                case MenuItem.SendCustomCommandToServer:
                    var intent3 = new Intent(this, typeof(CustomCommandActivity));
                    StartActivityForResult(intent3, ChatBoxUsersListActivity.REQUEST_ALAKI);
                    break;
                case MenuItem.SendAbleCommands:
                    Hokm.OpenUrl(HokmLinks.GetLink(Links.CustomCommands));
                    break;
            }
            // The base result is returned, so the system's own handling of the selection still
            // runs.
            return base.OnMenuItemSelected(featureId, item);
        }

        /// <summary>
        /// The data-use alert is shown on every connect. A new connection is opened only when none
        /// is active, so choosing the item twice does not open a second one. The volume is set to
        /// full on both channels every time.
        /// </summary>
        private void ConnectToVoiceServer()
        {
            UI.ShowAlertDialog("ترافیک داده", "اتصال به سرور صوتی 64kbps از ترافیک اینترنت شما مصرف می کند. پیشنهاد می کنیم فقط از طریق وای فای به سرور صوتی وصل شوید");
            if(!VoiceServer.Connected())
                VoiceServer.ConnectToServer();
            audioTrack.SetStereoVolume(1.0f, 1.0f);
        }

        /// <summary>
        /// The track plays 8-bit mono PCM at 8000 Hz in stream mode. That rate means 8000 bytes per
        /// second, which is 64000 bits per second and matches the 64kbps in the alert. The
        /// 8192-byte buffer holds about one second of audio.
        /// </summary>
        AudioTrack audioTrack = new AudioTrack(Android.Media.Stream.Music, 8000, ChannelConfiguration.Mono, Android.Media.Encoding.Pcm8bit, 8192, AudioTrackMode.Stream);
        internal void listen(byte[] p)
        {
            // Playback starts on the first packet, or again whenever the track is not playing; the
            // whole array is then written.
            if (audioTrack.PlayState != PlayState.Playing)
                audioTrack.Play();
            audioTrack.Write(p, 0, p.Length);
        }
    }

}
