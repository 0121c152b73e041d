/*
 * Sends a room invitation to a user whose name is typed in, prefilled from the "username" extra,
 * or picked from FriendListActivity. The pick round-trip uses request code PICKFRIEND and gets
 * back a list position. That position is turned into a name through the shared Hokm.FriendsList
 * adapter.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Android.Content;

namespace HokmAndroid
{
    [Activity(Label = "دعوت به اتاق", Icon = "@drawable/icon")]
    public class InviteToRoomActivity : HokmActivity
    {
        EditText txtUserName;
        /// <summary>
        /// Request code for the friend pick, matched again in OnActivityResult.
        /// </summary>
        public const int PICKFRIEND = 1;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.invitetoroom);
            Button btnFriendList = FindViewById<Button>(Resource.Id.btnFriendList);
            btnFriendList.Click += btnFriendList_Click;
            Button btnInviteToRoom = FindViewById<Button>(Resource.Id.btnInviteToRoom);
            btnInviteToRoom.Click += btnInviteToRoom_Click;
            txtUserName = FindViewById<EditText>(Resource.Id.txtUserName);
            txtUserName.Text = this.Intent.GetStringExtra("username");
        }

        private void btnInviteToRoom_Click(object sender, System.EventArgs e)
        {
            // Sends the name, the voice server address field and the private-message box exactly
            // as they are, with no check for empty text, then closes.
            Commands.InviteToRoom(txtUserName.Text, FindViewById<EditText>(Resource.Id.txtVoiceServerAddress).Text, FindViewById<CheckBox>(Resource.Id.chkPrivateMessage).Checked);
            this.Finish();
        }

        private void btnFriendList_Click(object sender, System.EventArgs e)
        {
            Intent intent = new Intent(this, typeof(FriendListActivity));
            intent.PutExtra("pick", true);
            StartActivityForResult(intent, PICKFRIEND);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok && requestCode == PICKFRIEND)
            {
                // Falls back to position 0 if the extra is missing.
                int pos = data.GetIntExtra("res", 0);
                txtUserName.Text = Hokm.FriendsList.GetItem(pos).UserName;
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
