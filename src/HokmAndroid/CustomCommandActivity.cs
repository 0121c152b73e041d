/*
 * Shows a single text box and a button. Pressing the button sends the typed text unchanged through
 * Commands.SendCustomCommand and then closes the activity at once, without waiting for a reply.
 */
using System;

using Android.App;
using Android.Widget;
using Android.Views;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace HokmAndroid
{
    [Activity(Label = "دستور")]
    public class CustomCommandActivity : HokmActivity
    {
        private Button btnSend;
        private EditText txtComamnd;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.CustomCommand);
            
            btnSend = this.FindViewById<Button>(Resource.Id.btnSend);
            txtComamnd = this.FindViewById<EditText>(Resource.Id.txtComamnd);

            btnSend.Click += new EventHandler(btnSend_Click);
        }

        void btnSend_Click(object sender, EventArgs e)
        {
            Commands.SendCustomCommand(txtComamnd.Text);
            Finish();
        }
    }
}
