/*
 * Lets the user set a room's rules and returns them to the calling activity as a serialized
 * ShareRoom. OnCreate binds the widgets, wires the seek bar and both OK buttons, then loads a room
 * and assigns it to ShRoom, which copies its values into the widgets. The room is the one passed
 * as the "shroom" byte-array extra, or a new ShareRoom named after Hokm.NickName when there is
 * none. Either OK button builds a fresh ShareRoom from the widgets and returns it serialized with
 * Result.Ok, while Back finishes with Result.Canceled.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ShareNameSpace;

namespace HokmAndroid
{
    [Activity(Label = "قوانین اتاق", Icon = "@drawable/icon")]
    public class CreateRoomActivity : HokmActivity
    {
        /// <summary>
        /// These widgets are bound in OnCreate. Each check box mirrors one boolean ShareRoom
        /// property that the ShRoom setter writes and btnOK_Click reads back.
        /// </summary>
        EditText txtRoomName;
        TextView lblLevelLimit;
        CheckBox chkEmotion;
        CheckBox chkChat;
        CheckBox chkWatch;
        CheckBox chkWatchersChat;
        CheckBox chkKot;
        CheckBox chkSuper;
        CheckBox chkInviteOnly;
        CheckBox chkFriendsOnly;
        CheckBox chkWithoutMessenger;
        CheckBox chkWithOutTurn;
        CheckBox chkSlur;
        CheckBox chkSaresNares;
        Button btnOK;
        Button btnOK2;

        /// <summary>
        /// There are three radio groups: the dast buttons map to DastCount 3, 5 and 7, the 15s, 20s
        /// and 30s buttons to Time, and the 90s, 120s and 180s buttons to ReturnTime.
        /// </summary>
        RadioButton rbtn3dast;
        RadioButton rbtn5dast;
        RadioButton rbtn7dast;
        RadioButton rbtn15s;
        RadioButton rbtn20s;
        RadioButton rbtn30s;
        RadioButton rbtn90s;
        RadioButton rbtn120s;
        RadioButton rbtn180s;

        /// <summary>
        /// Its progress is shown as text in lblLevelLimit, and btnOK_Click parses that label text,
        /// not the seek bar, into LevelLimit.
        /// </summary>
        SeekBar skbrLevelLimit;
        
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.CreateRoom);
            txtRoomName= FindViewById<EditText>(Resource.Id.txtRoomName);
            lblLevelLimit = FindViewById<TextView>(Resource.Id.lblLevelLimit);
            chkEmotion= FindViewById<CheckBox>(Resource.Id.chkEmotion);
            chkChat= FindViewById<CheckBox>(Resource.Id.chkChat);
            chkFriendsOnly= FindViewById<CheckBox>(Resource.Id.chkFriendsOnly);
            chkInviteOnly= FindViewById<CheckBox>(Resource.Id.chkInviteOnly);
            chkKot= FindViewById<CheckBox>(Resource.Id.chkKot);
            chkSaresNares= FindViewById<CheckBox>(Resource.Id.chkSaresNares);
            chkSlur = FindViewById<CheckBox>(Resource.Id.chkSlur);
            chkSuper= FindViewById<CheckBox>(Resource.Id.chkSuper);
            chkWatch=FindViewById<CheckBox>(Resource.Id.chkWatch);
            chkWatchersChat= FindViewById<CheckBox>(Resource.Id.chkWatchersChat);
            chkWithoutMessenger= FindViewById<CheckBox>(Resource.Id.chkWithoutMessenger);
            chkWithOutTurn= FindViewById<CheckBox>(Resource.Id.chkWithOutTurn);
            btnOK= FindViewById<Button>(Resource.Id.btnOK);
            btnOK2 = FindViewById<Button>(Resource.Id.btnOK2);

            skbrLevelLimit = FindViewById<SeekBar>(Resource.Id.skbrLevelLimit);
            rbtn120s= FindViewById<RadioButton>(Resource.Id.rbtn120s);
            rbtn15s= FindViewById<RadioButton>(Resource.Id.rbtn15s);
            rbtn180s= FindViewById<RadioButton>(Resource.Id.rbtn180s);
            rbtn20s= FindViewById<RadioButton>(Resource.Id.rbtn20s);
            rbtn30s= FindViewById<RadioButton>(Resource.Id.rbtn30s);
            rbtn3dast= FindViewById<RadioButton>(Resource.Id.rbtn3dast);
            rbtn5dast= FindViewById<RadioButton>(Resource.Id.rbtn5dast);
            rbtn7dast= FindViewById<RadioButton>(Resource.Id.rbtn7dast);
            rbtn90s= FindViewById<RadioButton>(Resource.Id.rbtn90s);
            
            // The handler is attached before ShRoom is assigned below, so setting
            // skbrLevelLimit.Progress in the setter also refreshes lblLevelLimit.
            skbrLevelLimit.ProgressChanged += new EventHandler<SeekBar.ProgressChangedEventArgs>(skbrLevelLimit_ProgressChanged);
            this.btnOK.Click += new EventHandler(btnOK_Click);
            btnOK2.Click += new EventHandler(btnOK_Click);
            // The room is loaded only after every widget is bound, because the ShRoom setter
            // writes straight into them.
            byte[] r = this.Intent.GetByteArrayExtra("shroom");
            if (r == null)
            {
                this.ShRoom=new ShareRoom(Hokm.NickName);           
            }
            else
            {
                this.ShRoom = ShareRoom.ReadRoom(new System.IO.MemoryStream(r));
            }
        }
        /// <summary>
        /// Reports Result.Canceled before the default back handling closes the activity, so the
        /// caller receives no room data.
        /// </summary>
        public override void OnBackPressed()
        {
            SetResult(Result.Canceled);
            base.OnBackPressed();
        }
        /// <summary>
        /// Builds a new ShareRoom from the name field instead of editing _ShRoom. Only the
        /// properties that have a widget here are set, plus AllowAndroid, which is forced to true.
        /// Any other property of the loaded room is not carried over.
        /// </summary>
        void btnOK_Click(object sender, EventArgs e)
        {
            ShareRoom room = new ShareRoom(this.txtRoomName.Text);
            room.AllowAndroid = true;
            {
                // When no button in a group is checked, the matching property keeps the value the
                // new ShareRoom gave it. The same holds for the ReturnTime and Time groups below.
                if (this.rbtn3dast.Checked)
                {
                    room.DastCount = 3;
                }
                else if (this.rbtn5dast.Checked)
                {
                    room.DastCount = 5;
                }
                else if (this.rbtn7dast.Checked)
                {
                    room.DastCount = 7;
                }
            }
            room.EnableChat = this.chkChat.Checked;
            room.EnableEmotion = this.chkEmotion.Checked;
            room.EnableKot = this.chkKot.Checked;
            room.EnableSlur = this.chkSlur.Checked;
            room.EnableSuper = this.chkSuper.Checked;
            room.EnableWatch = this.chkWatch.Checked;
            room.EnableWatchersChat = this.chkWatchersChat.Checked;
            room.EnablSaresNares = this.chkSaresNares.Checked;
            room.FriendsOnly = this.chkFriendsOnly.Checked;
            // Byte.Parse needs the label to hold a whole number from 0 to 255. For example,
            // progress 12 puts "12" in the label and gives a LevelLimit of 12.
            room.LevelLimit = Byte.Parse(this.lblLevelLimit.Text);
            room.OnlyInvite = this.chkInviteOnly.Checked;
            {
                if (this.rbtn90s.Checked)
                {
                    room.ReturnTime = 90;
                }
                else if (this.rbtn120s.Checked)
                {
                    room.ReturnTime = 120;
                }
                else if (this.rbtn180s.Checked)
                {
                    room.ReturnTime = 180;
                }
            }
            {
                if (this.rbtn15s.Checked)
                {
                    room.Time = 15;
                }
                else if (this.rbtn20s.Checked)
                {
                    room.Time = 20;
                }
                else if (this.rbtn30s.Checked)
                {
                    room.Time = 30;
                }
            }
            room.WithOutMessenger = this.chkWithoutMessenger.Checked;
            room.WithoutTurn = this.chkWithOutTurn.Checked;
            // The room is nested one level deep. The caller must read the Bundle under "b" and
            // then the "shroom" byte array inside it, unlike the top-level "shroom" extra that
            // OnCreate reads.
            Intent resultIntent = new Intent();
            Bundle extras = new Bundle();

            extras.PutByteArray("shroom", room.ToArray());
            resultIntent.PutExtra("b", extras);
            SetResult(Result.Ok, resultIntent);
            Finish();
        }
        void skbrLevelLimit_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            // Concatenating with an empty string turns the int progress into its decimal text.
            lblLevelLimit.Text = e.Progress + "";
        }
        /// <summary>
        /// The setter pushes each rule into its widget before storing the room in _ShRoom. A value
        /// outside 3/5/7, 90/120/180 or 15/20/30 matches no branch, so that radio group is left as
        /// it was.
        /// </summary>
        public ShareRoom ShRoom
        {
            get { return _ShRoom; }
            set {
                txtRoomName.Text = value.Name;
                skbrLevelLimit.Progress = value.LevelLimit;
                chkChat.Checked = value.EnableChat;
                chkEmotion.Checked = value.EnableEmotion;
                chkFriendsOnly.Checked = value.FriendsOnly;
                chkInviteOnly.Checked = value.OnlyInvite;
                chkKot.Checked = value.EnableKot;
                chkSaresNares.Checked = value.EnablSaresNares;
                chkSlur.Checked = value.EnableSlur;
                chkSuper.Checked = value.EnableSuper;
                chkWatch.Checked = value.EnableWatch;
                chkWatchersChat.Checked = value.EnableWatchersChat;
                chkWithoutMessenger.Checked = value.WithOutMessenger;
                chkWithOutTurn.Checked = value.WithoutTurn;
                if (value.DastCount == 3)
                {
                    rbtn3dast.Checked = true;
                }
                else if (value.DastCount == 5)
                {
                    rbtn5dast.Checked = true;
                }
                else if (value.DastCount == 7)
                {
                    rbtn7dast.Checked = true;
                }
                if (value.ReturnTime == 90)
                {
                    rbtn90s.Checked = true;
                }
                else if (value.ReturnTime == 120)
                {
                    rbtn120s.Checked = true;
                }
                else if (value.ReturnTime == 180)
                {
                    rbtn180s.Checked = true;
                }
                if (value.Time == 15)
                {
                    rbtn15s.Checked = true;
                }
                else if (value.Time == 20)
                {
                    rbtn20s.Checked = true;
                }
                else if (value.Time == 30)
                {
                    rbtn30s.Checked = true;
                }
                _ShRoom = value;
            }
        }
        public ShareRoom _ShRoom;
}
}
