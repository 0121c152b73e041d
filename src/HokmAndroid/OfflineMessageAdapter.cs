/*
 * Lists offline messages held in memory. Each row shows the sender, the date and the text, with
 * two buttons that act on the sender. The click handlers are attached once, when a row is
 * inflated. The sender's name is written into both buttons' Tag on every bind, so a recycled row
 * acts on the message it now shows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using Android.Content;
using Android.Views;
using ShareNameSpace;

namespace HokmAndroid
{
    public class OfflineMessageAdapter : BaseAdapter
    {
        List<OfflineMessage> list = new List<OfflineMessage>();

        public void AddItem(OfflineMessage m)
        {
            list.Add(m);
            NotifyDataSetChanged();
        }
        public void ClearItems()
        {
            list.Clear();
            NotifyDataSetChanged();
        }

        public override int Count { get { return list.Count; } }

        public override Java.Lang.Object GetItem(int position) { return position; }

        public override long GetItemId(int position) { return position; }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            OfflineMessage item = list[position];

            View view = convertView;
            if (view == null)
            {
                // Handlers are added only to newly inflated rows, so recycling a row does not
                // stack duplicate handlers.
                view = UI.actLoginActivity.LayoutInflater.Inflate(Resource.Layout.offlinemessagerow, parent, false);
                var button1 = view.FindViewById<Button>(Resource.Id.btnAnswer);
                var button2 = view.FindViewById<Button>(Resource.Id.btnCreatePersonalChat);
                button1.Click += new EventHandler(btnAnswer_Click);
                button2.Click += new EventHandler(btnCreatePersonalChat_Click);
            }

            view.FindViewById<TextView>(Resource.Id.mtxtOfflineMessageRow).Text = string.Format("فرستنده: {0} - تاریخ: {1} - پیام: {2}", item.from, item.datetime, item.message);

            var btnAnswer = view.FindViewById<Button>(Resource.Id.btnAnswer);
            var btnCreatePersonalChat = view.FindViewById<Button>(Resource.Id.btnCreatePersonalChat);
            // Both handlers read the sender back from Tag with ToString.
            btnCreatePersonalChat.Tag = btnAnswer.Tag = item.from;

            return view;
        }

        void btnCreatePersonalChat_Click(object sender, EventArgs e)
        {
            PersonalChatListActivity.CreateNewPersonalChat(((Button)sender).Tag.ToString(), "OfflineMsgs_btnCreatePersonalChat");
        }

        void btnAnswer_Click(object sender, EventArgs e)
        {
            string username = ((Button)sender).Tag.ToString();
            Intent i = new Intent(((Button)sender).Context, typeof(SendOfflineMessageActivity));
            i.PutExtra("username", username);
            // NewTask lets StartActivity succeed even when the button's Context is not an
            // Activity.
            i.SetFlags(ActivityFlags.NewTask);
            ((Button)sender).Context.StartActivity(i);
        }
    }
}
