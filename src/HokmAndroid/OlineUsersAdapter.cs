/*
 * Shows online users, one row each, with username, nickname, score, a level derived from the
 * score, the group name in Farsi and the current room. Each row's button opens a context menu on
 * the activity held in parent. That activity must be set before rows are created, since inflating
 * a row registers the button with it. The username is stored in the button's Tag on every bind, so
 * the menu code can tell which user the row shows.
 */
using System;
using System.Collections.Generic;

using Android.Widget;
using Android.Views;
using ShareNameSpace;

namespace HokmAndroid
{
    public class OlineUsersAdapter : BaseAdapter 
    {
        /// <summary>
        /// Must be set before the first row is inflated, because RegisterForContextMenu is called
        /// on it there; the click handler itself checks for null.
        /// </summary>
        public Android.App.Activity parent;

        public List<ShareClient> list = new List<ShareClient>();
        public void AddItem(ShareClient m)
        {
            list.Add(m);
            NotifyDataSetChanged();
        }

        public override int Count { get { return list.Count; } }

        public override Java.Lang.Object GetItem(int position) { return position; }

        public override long GetItemId(int position) { return position; }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ShareClient item = list[position];

            View view = convertView;
            if (view == null)
            {
                view = UI.actLoginActivity.LayoutInflater.Inflate(Resource.Layout.onlineuserrow, parent, false);
                Button button = view.FindViewById<Button>(Resource.Id.btnInfraction);
                button.Click += new EventHandler(OlineUsersAdapter_Click);
                // Registering is what lets OpenContextMenu on this button show the activity's
                // context menu.
                this.parent.RegisterForContextMenu(button);
            }
            
            var txtUserName = view.FindViewById<TextView>(Resource.Id.txtUserName);
            var btnUserRow = view.FindViewById<Button>(Resource.Id.btnInfraction);
            // The Tag is refreshed on every bind, so a recycled row's button carries its current
            // user's name.
            btnUserRow.Tag = item.UserName;

            view.FindViewById<TextView>(Resource.Id.txtUsername1).Text = item.UserName;
            view.FindViewById<TextView>(Resource.Id.txtNickName1).Text = item.NickName;
            view.FindViewById<TextView>(Resource.Id.txtScore1).Text = item.Score.ToString();
            // The level is computed from the score here; no level value is stored on the client
            // object.
            view.FindViewById<TextView>(Resource.Id.txtLevel1).Text = ShareFunctions.GetLevelByScore(item.Score).ToString();
            view.FindViewById<TextView>(Resource.Id.txtGroup1).Text = ShareFunctions.GetGroupNameByGroupNumber(item.GroupNumber, Language.FA);
            view.FindViewById<TextView>(Resource.Id.txtRoom1).Text = item.RoomName;

            return view;
        }

        void OlineUsersAdapter_Click(object sender, EventArgs e)
        {
            if (parent != null)
                parent.OpenContextMenu((View)sender);
        }

        internal void Clear()
        {
            list.Clear();
            NotifyDataSetChanged();
        }
    }
}
