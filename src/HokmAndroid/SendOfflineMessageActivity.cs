/*
 * Composes an offline message to one user and sends it through Commands.SendOfflineMessage. The
 * recipient can come from the launching intent's username extra, be typed in, or be picked from
 * Hokm.FriendsList through PickFromListActivity. The picker returns an index, which is mapped back
 * into the same list.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

using Android.Widget;

using ShareNameSpace;

namespace HokmAndroid
{
    [Activity(Label = "ارسال پیام آفلاین", Icon = "@drawable/inviteonly")]
    public class SendOfflineMessageActivity : HokmActivity
    {
        #region HokmActivity Members

        EditText txtUsername;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.SendOfflineMessage);

            txtUsername = FindViewById<EditText>(Resource.Id.txtUsername);

            FindViewById<Button>(Resource.Id.btnSend).Click += new EventHandler(btnSend_Click);
            FindViewById<Button>(Resource.Id.btnPickFriend).Click += new EventHandler(btnPickFriend_Click);

            txtUsername.Text = Intent.GetStringExtra("username");

            // telebar kardane list dostan dar baz
            Commands.AskFriendsList();

        }

        void btnPickFriend_Click(object sender, EventArgs e)
        {
            var intent = new Intent(this, typeof(PickFromListActivity));

            // Entries are built in FriendsList order as the user name plus an online status in
            // parentheses, so position l in the picker is item l of the list. The request code is
            // reused from InviteToRoomActivity.
            string[] lst = new string[Hokm.FriendsList.Count];
            for (int l = 0; l < Hokm.FriendsList.Count; l++)
                lst[l] = string.Format("{0} ({1})", Hokm.FriendsList.GetItem(l).UserName, Hokm.FriendsList.GetItem(l).IsOnline ? "آنلاین" : "آفلاین");

            intent.PutExtra("lst", lst);
            intent.PutExtra("title", "یکی از دوستانتان را انتخاب کنید");
            StartActivityForResult(intent, InviteToRoomActivity.PICKFRIEND);
        }

        void btnSend_Click(object sender, EventArgs e)
        {
            EditText txtMessage = FindViewById<EditText>(Resource.Id.txtMessage);

            // Only the exact empty string is rejected, so whitespace-only text passes. The message
            // is checked before the username.
            if (txtMessage.Text == "")
            {
                UI.ShowAlertDialog("پیام را وارد کنید");
                return;
            }

            if (txtUsername.Text == "")
            {
                UI.ShowAlertDialog("نام کاربری را وارد کنید");
                return;
            }

            Commands.SendOfflineMessage(txtUsername.Text, txtMessage.Text);
            Finish();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent data)
        {
            if (resultCode == Result.Ok && requestCode == InviteToRoomActivity.PICKFRIEND)
            {
                // Maps the picked position back by index, which relies on FriendsList keeping the
                // same order and count since the picker was opened. A missing extra reads as 0,
                // the first friend.
                int index = data.GetIntExtra("res", 0);

                txtUsername.Text = Hokm.FriendsList.GetItem(index).UserName;
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }
        #endregion
    }
}
