/*
 * A form for reporting a user for misconduct. The user name can be prefilled from the "username"
 * extra. On submit, the name, reason and description go to Commands.ReportInfraction and the
 * screen closes.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;

namespace HokmAndroid
{
    [Activity(Label = "گزارش تخلف", Icon = "@drawable/icon")]
    public class InfractionReportActivity : HokmActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.infractionreport);
            EditText txtUserName = FindViewById<EditText>(Resource.Id.txtUserName);
            txtUserName.Text = this.Intent.GetStringExtra("username"); 
            Button btnReportInfraction = FindViewById<Button>(Resource.Id.btnReportInfraction);
            btnReportInfraction.Click += InfractionReportActivity_Click;
        }

        private void InfractionReportActivity_Click(object sender, EventArgs e)
        {
            EditText txtUserName = FindViewById<EditText>(Resource.Id.txtUserName);
            EditText txtReason = FindViewById<EditText>(Resource.Id.txtReason);
            EditText txtDescription = FindViewById<EditText>(Resource.Id.txtDescription);

            // Only the name is required; the reason and description may be sent empty.
            if(txtUserName.Text == "")
            {
                UI.ShowAlertDialog("نام کاربری متخلف را وارد کنید");
                return;
            }

            Commands.ReportInfraction(txtUserName.Text, txtReason.Text, txtDescription.Text);

            // The screen closes only after the report is sent; the empty-name path keeps the form
            // open.
            this.Finish();
        }
    }
}
