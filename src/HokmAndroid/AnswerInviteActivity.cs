/*
 * Shows an incoming room invitation built from the Intent extras and lets the player accept or
 * decline it. OnCreate fills the labels from the extras and keeps the room code and the watch
 * flag, and the buttons and the back key then act on those two fields. Declining, by button or by
 * back, sends the typed reason to the server only for a join invitation (watch 0); a watch
 * invitation closes without any reply. Accepting a join invitation sends the room code and closes
 * the screen.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ShareNameSpace;

namespace HokmAndroid
{
    [Activity(Label = "دعوت به اتاق", Icon = "@drawable/inviteonly")]
    public class AnswerInviteActivity : HokmActivity
    {
        /// <summary>
        /// Room code from the "code" extra, or 0 when the extra is missing; both the join and the
        /// decline commands send it.
        /// </summary>
        int code;
        /// <summary>
        /// 1 marks a watch invitation; any other value, including the default 0 when the extra is
        /// absent, is treated as a join invitation by the decline checks.
        /// </summary>
        sbyte watch;
        private EditText txtDiscardMessage;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.answerinvite);

            FindViewById<TextView>(Resource.Id.mtxtInivterName).Text = Intent.GetStringExtra("username");
            FindViewById<TextView>(Resource.Id.mtxtIniviterNickName).Text = Intent.GetStringExtra("nickname");
            FindViewById<TextView>(Resource.Id.mtxtRoomName).Text = Intent.GetStringExtra("roomname");
            FindViewById<TextView>(Resource.Id.txtMessage).Text = Intent.GetStringExtra("message");
            txtDiscardMessage = FindViewById<EditText>(Resource.Id.txtDiscardMessage);

            Button btnDiscard = FindViewById<Button>(Resource.Id.btnDiscard);
            Button btnAccept = FindViewById<Button>(Resource.Id.btnAccept);
            btnAccept.Click += new EventHandler(btnAccept_Click);
            btnDiscard.Click += new EventHandler(btnDiscard_Click);

            code = Intent.GetIntExtra("code", 0);
            watch = Intent.GetByteExtra("watch", 0);
            // The reason box is disabled for a watch invitation, since no decline message is sent
            // for it.
            if (watch == 1)
            {
                btnAccept.Text = "پذیرش تماشا";
                this.Title = "دعوت به تماشا";
                txtDiscardMessage.Enabled = false;
            }
            Sound.Play(Sound.HokmSound.Invention);
        }

        public override void OnBackPressed()
        {
            // Pressing back counts as a decline, so the inviter still gets an answer.
            if (watch == 0) Commands.DeclineJoin(code, txtDiscardMessage.Text);
            base.OnBackPressed();
        }
        
        void btnDiscard_Click(object sender, EventArgs e)
        {
            if (watch == 0) Commands.DeclineJoin(code, txtDiscardMessage.Text);
            Finish();
        }

        void btnAccept_Click(object sender, EventArgs e)
        {
            // A watch invitation is not honoured in this client; it only shows a notice, on this
            // screen, whose OK reopens the alert queue.
            if (watch == 1)
            {
                UI.ShowAlertDialog("در این نسخه امکان تماشای اتاق ها وجود ندارد");
                return;
            }
            Commands.JoinToRoom(code);
            Finish();
        }
    }
}
