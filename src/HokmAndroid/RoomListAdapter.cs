/*
 * Shows the room list. Each row shows the host, the room name, the level limit and the online
 * count, with icons for the room's settings and Enter and Watch buttons. Rooms enter through
 * AddItem and leave through Clear, and both notify the view. GetView maps each setting to a
 * drawable; numeric settings match a few values and fall back to a default icon. Optional features
 * hide their icon when off. Both buttons carry the room code in Tag, and their handlers send a
 * join or a watch request for that code.
 */
using System;
using System.Collections.Generic;

using Android.Widget;
using Android.Views;
using ShareNameSpace;

namespace HokmAndroid
{
    public class RoomListAdapter : BaseAdapter 
    {
        List<ShareRoom> list = new List<ShareRoom>();

        public override int Count { get { return list.Count; } }

        public void Clear()
        {
            list.Clear();
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Returns the position rather than the room; the room is read from the list in GetView.
        /// </summary>
        public override Java.Lang.Object GetItem(int position) { return position; }

        public override long GetItemId(int position) { return position; }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ShareRoom item = list[position];

            View view = convertView;
            // Handlers are added only to newly inflated rows, so recycled rows do not collect
            // duplicate handlers.
            if (view == null)
            {
                view = UI.actLoginActivity.LayoutInflater.Inflate(Resource.Layout.roomrow, parent, false);
                var button1 = view.FindViewById<Button>(Resource.Id.btnEnter);
                var button2 = view.FindViewById<Button>(Resource.Id.btnWatch);

                button1.Click += new EventHandler(btnEnter_Click);
                button2.Click += new EventHandler(btnWatch_Click);
            }


            view.FindViewById<TextView>(Resource.Id.mtxtUsername).Text = item.HostUserName;
            view.FindViewById<TextView>(Resource.Id.mtxtRoomName).Text = item.Name;
            view.FindViewById<TextView>(Resource.Id.mtxtRoomLevel).Text = "محدودیت سطح: " + item.LevelLimit.ToString();
            view.FindViewById<TextView>(Resource.Id.mtxtUserOnlineCount).Text = "تعداد حاضرین: " + item.OnlineUsersCount.ToString();

            if (item.EnableChat)
                view.FindViewById<ImageView>(Resource.Id.imgEnableChat).SetImageResource(Resource.Drawable.enablechat);
            else
                view.FindViewById<ImageView>(Resource.Id.imgEnableChat).SetImageResource(Resource.Drawable.disablechat); 

            if (item.EnableEmotion)
                view.FindViewById<ImageView>(Resource.Id.imgEnableEmotion).SetImageResource(Resource.Drawable.enableemotion);
            else
                view.FindViewById<ImageView>(Resource.Id.imgEnableEmotion).SetImageResource(Resource.Drawable.disableemotion);

            // Visibility is set in both branches so a recycled row does not keep the previous
            // room's state; the same holds for the other optional icons.
            if (item.EnableSlur)
            {
                view.FindViewById<ImageView>(Resource.Id.imgVoice).SetImageResource(Resource.Drawable.voice_enable);
                view.FindViewById<ImageView>(Resource.Id.imgVoice).Visibility = ViewStates.Visible;
            }
            else
                view.FindViewById<ImageView>(Resource.Id.imgVoice).Visibility = ViewStates.Gone;

            // There are three cases. Watching with watchers' chat gets one icon and watching
            // without chat another. When watching is off, the disabled icon shows whatever the
            // chat flag is.
            if (item.EnableWatch && item.EnableWatchersChat)
                view.FindViewById<ImageView>(Resource.Id.imgEnableWatch).SetImageResource(Resource.Drawable.audience_enable);
            else if (item.EnableWatch && !item.EnableWatchersChat)
                view.FindViewById<ImageView>(Resource.Id.imgEnableWatch).SetImageResource(Resource.Drawable.audience_enablewithoutmessage);
            else
                view.FindViewById<ImageView>(Resource.Id.imgEnableWatch).SetImageResource(Resource.Drawable.disablewatch);

            if (item.EnablSaresNares)
                view.FindViewById<ImageView>(Resource.Id.imgSaresNares).SetImageResource(Resource.Drawable.enablesarresnares);
            else
                view.FindViewById<ImageView>(Resource.Id.imgSaresNares).SetImageResource(Resource.Drawable.disablesarresnares);

            if (item.OnlyInvite == true)
            {
                view.FindViewById<ImageView>(Resource.Id.imgOnlyInvite).SetImageResource(Resource.Drawable.inviteonly);
                view.FindViewById<ImageView>(Resource.Id.imgOnlyInvite).Visibility = ViewStates.Visible;
            }
            else
                view.FindViewById<ImageView>(Resource.Id.imgOnlyInvite).Visibility = ViewStates.Gone;

            // 15 maps to stopwatch15 and 20 to stopwatch20; any other value, such as 30 or 25,
            // shows stopwatch30.
            if (item.Time == 15)
                view.FindViewById<ImageView>(Resource.Id.imgEnableTime).SetImageResource(Resource.Drawable.stopwatch15);
            else if (item.Time == 20)
                view.FindViewById<ImageView>(Resource.Id.imgEnableTime).SetImageResource(Resource.Drawable.stopwatch20);
            else
                view.FindViewById<ImageView>(Resource.Id.imgEnableTime).SetImageResource(Resource.Drawable.stopwatch30);

            if (item.WithoutTurn == true)
                view.FindViewById<ImageView>(Resource.Id.imgWithoutTurn).SetImageResource(Resource.Drawable.withoutturn);
            else
                view.FindViewById<ImageView>(Resource.Id.imgWithoutTurn).SetImageResource(Resource.Drawable.withturn);

            if (item.FriendsOnly == true)
            {
                view.FindViewById<ImageView>(Resource.Id.imgFriendsOnly).SetImageResource(Resource.Drawable.friendsonly);
                view.FindViewById<ImageView>(Resource.Id.imgFriendsOnly).Visibility = ViewStates.Visible;
            }
            else
                view.FindViewById<ImageView>(Resource.Id.imgFriendsOnly).Visibility = ViewStates.Gone;

            if (item.WithOutMessenger == true)
            {
                view.FindViewById<ImageView>(Resource.Id.imgWithOutMessenger).SetImageResource(Resource.Drawable.withoutmessenger);
                view.FindViewById<ImageView>(Resource.Id.imgWithOutMessenger).Visibility = ViewStates.Visible;
            }
            else
                view.FindViewById<ImageView>(Resource.Id.imgWithOutMessenger).Visibility = ViewStates.Gone;

            // 3 maps to deck3card and 5 to deck5card; any other count, such as 7 or 0, shows
            // deck7card.
            if (item.DastCount == 3)
                view.FindViewById<ImageView>(Resource.Id.imgDastCound).SetImageResource(Resource.Drawable.deck3card);
            else if (item.DastCount == 5)
                view.FindViewById<ImageView>(Resource.Id.imgDastCound).SetImageResource(Resource.Drawable.deck5card);
            else
                view.FindViewById<ImageView>(Resource.Id.imgDastCound).SetImageResource(Resource.Drawable.deck7card);

            // 90 maps to time90 and 120 to time120; any other value, such as 60 or 0, shows
            // time60.
            if (item.ReturnTime == 90)
                view.FindViewById<ImageView>(Resource.Id.imgReturnTime).SetImageResource(Resource.Drawable.time90);
            else if (item.ReturnTime == 120)
                view.FindViewById<ImageView>(Resource.Id.imgReturnTime).SetImageResource(Resource.Drawable.time120);
            else
                view.FindViewById<ImageView>(Resource.Id.imgReturnTime).SetImageResource(Resource.Drawable.time60);

            if (item.AllowAndroid)
                view.FindViewById<ImageView>(Resource.Id.imgAllowAndroid).SetImageResource(Resource.Drawable.russianboy);
            else
                view.FindViewById<ImageView>(Resource.Id.imgAllowAndroid).SetImageResource(Resource.Drawable.disableandroid);

            var enterButton = view.FindViewById<Button>(Resource.Id.btnEnter);
            var watchButton = view.FindViewById<Button>(Resource.Id.btnWatch);
            // The room code is written to both buttons on every bind; the handlers cast Tag back
            // to int.
            watchButton.Tag = enterButton.Tag = item.Code;

            return view;
        }

        void btnWatch_Click(object sender, EventArgs e)
        {
            // Sends a watch request for the row's room code.
            Commands.AskWatch((int)((Button)sender).Tag);
        }

        void btnEnter_Click(object sender, EventArgs e)
        {
            // Sends a join request for the row's room code.
            Commands.JoinToRoom((int)((Button)sender).Tag);
        }

        /// <summary>
        /// Each call notifies the view, so adding n rooms one by one triggers n redraw
        /// notifications.
        /// </summary>
        internal void AddItem(ShareRoom shareRoom)
        {
            list.Add(shareRoom);
            this.NotifyDataSetChanged();
        }
    }
}
