/*
 * Shows the friends list from the shared Hokm.FriendsList adapter and runs in two modes, chosen by
 * the "pick" extra. In pick mode a tap returns the tapped position to the caller and closes the
 * screen. Otherwise a tap asks whether to remove that friend. Adding, refreshing and removing all
 * go through Commands, and the list itself changes only through the shared adapter.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content;

namespace HokmAndroid
{
    [Activity(Label = "لیست دوستان", Icon = "@drawable/friendsonly")]			
    public class FriendListActivity : HokmActivity
    {
        private ListView lstFriendList;
        /// <summary>
        /// True when the screen is started for a result, as InviteToRoomActivity does; it is read
        /// from the "pick" extra and is false when the extra is absent.
        /// </summary>
        private bool ToPick;
        #region Methods
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate (bundle);

            SetContentView (Resource.Layout.friendlist);
            // Registered with UI so code outside this activity can reach the screen.
            UI.actFriendList = this;
            Button btnSearchDataBase = FindViewById<Button> (Resource.Id.btnSearchDataBase);
            btnSearchDataBase.Click += FriendList_Click;
            Button btnRefresh = FindViewById<Button>(Resource.Id.btnRefresh);
            btnRefresh.Click += delegate
            {
                Commands.AskFriendsList();
            };
            lstFriendList = FindViewById<ListView>(Resource.Id.lstFriendList);
            lstFriendList.ItemClick += FriendList_ItemClick;
            lstFriendList.Adapter = Hokm.FriendsList;
            ToPick = Intent.GetBooleanExtra("pick", false);
            TextView lblRlease = FindViewById<TextView>(Resource.Id.lblRelease);
            if (ToPick)
            {
                lblRlease.Visibility = Android.Views.ViewStates.Gone;
            }
            else
                lblRlease.Visibility = Android.Views.ViewStates.Visible;
        }

        private void FriendList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (ToPick)
            {
                Intent intent = new Intent();
                // Only the index is returned, and the caller reads the name from the same shared
                // adapter at that index.
                intent.PutExtra("res", e.Position);
                SetResult(Result.Ok, intent);
                Finish();
            }
            else
            {
                UI.Ask("حذف", string.Format("آیا می خواهید {0} را از لیست دوستان خود حذف کنید؟", Hokm.FriendsList.GetItem(e.Position).UserName), delegate {
                    Commands.RemoveFriend(Hokm.FriendsList.GetItem(e.Position).UserName);
                }, null);
            }
        }

        private void FriendList_Click(object sender, System.EventArgs e)
        {
            EditText txtFriendName = FindViewById<EditText>(Resource.Id.txtFriendName);
            // An empty name is rejected with an alert. Any other text, spaces included, is sent as
            // typed and then the box is cleared.
            if (txtFriendName.Text == "")
            {
                UI.ShowAlertDialog("نام کاربری را وارد کنید");
                return;
            }
            var username = txtFriendName.Text;
            Commands.AddFriend(username);
            txtFriendName.Text = "";
        }
        #endregion
    }
}
