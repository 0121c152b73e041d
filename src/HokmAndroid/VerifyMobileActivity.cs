/*
 * A sign-up entry screen where the user types a mobile number. After an empty-input check and a
 * network check, the number goes to the CheckMobile web call on a background thread. A true answer
 * shows an already-registered alert, and a false one opens SignUpActivity. The abort button opens
 * the sign-up link from HokmLinks instead.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Widget;
using System;
using System.Threading;
using HokmAndroid.ir.renvarel.server;
using ShareNameSpace;

namespace HokmAndroid
{
    [Activity(Label = "ثبت نام", Icon = "@drawable/icon")]
    public class VerifyMobileActivity : HokmActivity
    {
        ProgressDialog prgsd;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.VerifyMobilePage);
            FindViewById<Button>(Resource.Id.btnEnterNow).Click += btnEnterNow_Click;
            FindViewById<Button>(Resource.Id.btnAbort).Click += btnAbort_Click;
        }

        private void btnAbort_Click(object sender, EventArgs e)
        {
            // Opens the sign-up link through Hokm.OpenUrl and leaves this screen in place.
            Hokm.OpenUrl(HokmLinks.GetLink(Links.SignUp));
        }

        //--------------------------------------------------------------------------------
        private void btnEnterNow_Click(object sender, EventArgs e)
        {
            // Only an exactly empty string is rejected. A value of just spaces is passed on to the
            // server.
            if (FindViewById<EditText>(Resource.Id.edtMobileNo).Text == "")
            {
                UI.ShowAlertDialog("شماره همراه خود را وارد کنید");
                return;
            }
            bool Connected = false;
            NetworkInfo ni = ((ConnectivityManager)UI.actLoginActivity.GetSystemService(Context.ConnectivityService)).ActiveNetworkInfo;
            // With no active network the info is null, and that counts as not connected.
            if (ni != null && ni.IsConnected)
            {
                Connected = true;
            }
            if (!Connected)
            {
                UI.ShowToast("ارتباط با اینترنت لازم است. لطفا اتصال اینترنت را بررسی کنید", ToastLength.Long);
                return;
            }
            // Created once per activity and reused on later taps. Check dismisses it when the
            // answer arrives.
            if (prgsd == null)
            {
                prgsd = new ProgressDialog(this);
            }
            prgsd.SetTitle("حکم آنلاین");
            prgsd.SetMessage("لطفا منتظر بمانید");
            prgsd.Show();


            // The web call blocks, so it runs off the UI thread, and Check posts its result back.
            new Thread(new ThreadStart(Check)).Start();
        }

        //--------------------------------------------------------------------------------
        private void Check()
        {
            var edt = FindViewById<EditText>(Resource.Id.edtMobileNo);
            WebService ws = new WebService();
            bool res = false;
            try
            {
                // Any exception is swallowed and res stays false, so a failed call leads on to the
                // sign-up page as if the number were new.
                res = ws.CheckMobile(edt.Text);
            }
            catch
            {
            }
            
            RunOnUiThread(new System.Action(() =>
            {                
                prgsd.Dismiss();
                // True means the number is already registered.
                if (res)
                {
                    UI.ShowAlertDialog("ثبت نام با این شماره همراه قبلا انجام شده است. اگر این شماره همراه متعلق به شماست، از گزینه ی فراموشی رمز برای بازیابی نام کاربری و گذرواژه ی خود استفاده کنید");
                }
                else
                {
                    var intent = new Intent(this, typeof(SignUpActivity));
                    StartActivityForResult(intent, Login.REQUEST_ALAKI);
                }
            }));

        }
    }
}
