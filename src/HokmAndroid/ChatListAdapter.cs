/*
 * Backs the chat message list with an in-memory list of BoxMessage. AddItem and ClearItems change
 * the list and notify the list view to redraw. GetView reuses recycled rows and sets each one's
 * text, colour and style from its message.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using ShareNameSpace;

namespace HokmAndroid
{
    public class ChatListAdapter : BaseAdapter
    {
        List<BoxMessage> list= new List<BoxMessage>();
        
        public void AddItem(BoxMessage m)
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

        /// <summary>
        /// Returns the position, not the message; GetView reads the message from the list itself.
        /// </summary>
        public override Java.Lang.Object GetItem(int position) { return position; }

        public override long GetItemId(int position) { return position; }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            BoxMessage item = list[position];
            View view = convertView;
            if (view == null)
                view = UI.actLoginActivity.LayoutInflater.Inflate(Resource.Layout.ChatBoxRow, parent, false);

            var vText = view.FindViewById<TextView>(Resource.Id.txtMessageboxrow);
            vText.Text = item.msg;
            vText.SetTextColor(item.color);
            // A mic line is centred and underlined. Otherwise both gravity and paint flags are
            // reset, because a recycled row may still carry the mic style; setting the flags to
            // AntiAlias alone also drops the underline.
            if (item.MicText)
            {
                vText.Gravity = GravityFlags.CenterHorizontal;
                vText.PaintFlags = vText.PaintFlags | PaintFlags.UnderlineText;
            }
            else
            {
                vText.Gravity = GravityFlags.NoGravity;
                vText.PaintFlags = PaintFlags.AntiAlias;
            } 

            return view;
        }
    }
}
