/*
 * Backs the private-chat list. Each PersonalChat pairs a user name and unread count with its own
 * ChatListAdapter, and PersonalListAdapter holds these chats and renders each row with the name
 * and a coloured unread count. Callers find chats by name with Contain and add new ones with
 * AddItem, which refreshes the view. OfflineMessage and Friend are plain records.
 */
using System;
using HokmAndroid;
using System.Collections.Generic;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using ShareNameSpace;

namespace HokmAndroid
{
    // Item of ListView for Chats
    public class PersonalChat
    {
        public ChatListAdapter chatlistadapter;
        public string Username;
        public int UnreadCount;

        /// <summary>
        /// Each chat gets its own ChatListAdapter at construction; UnreadCount starts at 0.
        /// </summary>
        public PersonalChat(string username)
        {
            chatlistadapter = new ChatListAdapter();
            Username = username;
        }
        public override string ToString()
        {
            return string.Format("{0} ({1})", Username, UnreadCount);
        }
    }
    // My Adapter Class
    public class PersonalListAdapter : BaseAdapter
    {
        List<PersonalChat> list = new List<PersonalChat>();

        /// <summary>
        /// Case-insensitive linear search that returns the first match or null; a null username
        /// throws NullReferenceException.
        /// </summary>
        public PersonalChat Contain(string username)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Username.ToLower() == username.ToLower())
                    return list[i];
            }
            return null;
        }
        /// <summary>
        /// Appends without checking for an existing name, so duplicates are possible;
        /// NotifyDataSetChanged makes the ListView redraw.
        /// </summary>
        public void AddItem(PersonalChat pc)
        {
            list.Add(pc);
            NotifyDataSetChanged();
        }

        public override int Count
        {
            get { return list.Count; }
        }


        public PersonalChat GetPersonalChatWithPosition(int position)
        {
            return list[position];
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Reuses convertView when the ListView offers one and inflates the row layout only
        /// otherwise.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            PersonalChat pc = list[position];
            if ( convertView== null)
                convertView = UI.actLoginActivity.LayoutInflater.Inflate(Resource.Layout.UIListItem2, parent, false);

            convertView.FindViewById<TextView>(Resource.Id.tvUsername).Text = pc.Username;
            
            TextView twUnread = convertView.FindViewById<TextView>(Resource.Id.tvUnread);
            twUnread.Text = pc.UnreadCount.ToString();
            // Both branches set a colour because a recycled row keeps whatever colour it showed
            // for its previous chat.
            if (pc.UnreadCount > 0)
                twUnread.SetTextColor(Color.LightGreen);
            else
                twUnread.SetTextColor(Color.Silver);


            return convertView;
        }
        /// <summary>
        /// Returns the position boxed as a Java object, not the chat; GetPersonalChatWithPosition
        /// returns the chat itself.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }
    }
    // Item of Archive Chat or (Message from other Users)
    public class OfflineMessage
    {
        public string from;
        public string message;
        public string datetime;
        

        public OfflineMessage(string from,string msg,string datetime)
        {
            this.from = from;
            this.message = msg;
            this.datetime = datetime;
        }
    }
    public class Friend
    {
        private byte _IsOnline;
        public string UserName;
        public Friend(string u,byte online)
        {
            UserName = u;
            _IsOnline = online;
        }
        /// <summary>
        /// Only a stored byte of 1 means online; any other value reads as offline.
        /// </summary>
        public bool IsOnline
        {
            get
            {
                return _IsOnline == 1;
            }
        }
        public override string ToString()
        {
            return string.Format("{0} ({1})", UserName, IsOnline? "آنلاین" : "آفلاین");
        }
    }
}
