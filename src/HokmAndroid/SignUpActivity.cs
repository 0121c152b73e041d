/*
 * Collects sign-up fields, checks them locally, then checks the username online and hands
 * registration to an SMS app. OnCreate binds the views and wires the two click handlers.
 * btnSignUp_Click runs its checks in order and stops with an alert at the first failure. If all
 * pass, it confirms connectivity, shows the shared progress dialog and starts Check on a new
 * thread. Check asks the web service whether the username is taken, then returns to the UI thread
 * to dismiss the dialog and either reject the name or open a prefilled SMS.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Net;
using System.Threading;
using System;
using ShareNameSpace;
using HokmAndroid.ir.renvarel.server;


using AUri = Android.Net.Uri;

namespace HokmAndroid
{
    [Activity(Label = "ثبت نام", Icon = "@drawable/icon")]
    public class SignUpActivity : HokmActivity
    {
        EditText txtUsername;
        EditText txtPassword;
        EditText txtRePassword;
        EditText txtNickName;
        EditText txtAge;
        Spinner spnSex;
        Button btnSignUp;
        TextView txtSignUpWithEmail;
        /// <summary>
        /// Created on the first submit that passes the checks and reused after that; Check
        /// dismisses it when the online lookup ends.
        /// </summary>
        ProgressDialog prg;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.SignUp);

            txtAge = FindViewById<EditText>(Resource.Id.txtAge);
            txtNickName = FindViewById<EditText>(Resource.Id.txtNickName);
            txtPassword = FindViewById<EditText>(Resource.Id.txtPassword);
            txtRePassword = FindViewById<EditText>(Resource.Id.txtRePassword);
            txtUsername = FindViewById<EditText>(Resource.Id.txtUsername);
            btnSignUp = FindViewById<Button>(Resource.Id.btnSignUp);
            txtSignUpWithEmail = FindViewById<TextView>(Resource.Id.textView7);
            spnSex = FindViewById<Spinner>(Resource.Id.spnSex);

            btnSignUp.Click += btnSignUp_Click;
            txtSignUpWithEmail.Click += txtSignUpWithEmail_Click;

            // The spinner offers two fixed entries, and the text of the chosen one becomes the
            // last field of the SMS body.
            var adapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleSpinnerItem);
            adapter.Add("مرد");
            adapter.Add("زن");

            spnSex.Adapter = adapter;
        }

        void txtSignUpWithEmail_Click(object sender, EventArgs e)
        {
            Hokm.OpenUrl(HokmLinks.GetLink(Links.SignUp));
        }

        void btnSignUp_Click(object sender, EventArgs e)
        { 
            // Only these four fields must be non-empty; the repeat password is checked later only
            // by equality with the password.
            if (txtUsername.Text == "" || txtPassword.Text == "" || txtNickName.Text == "" || txtAge.Text == "")
            { 
                UI.ShowAlertDialog("لطفا تمام موارد را تکمیل کنید");
                return;
            }


            char[] ch = txtUsername.Text.ToCharArray();

            // Accepts only ASCII a–z, A–Z, 0–9, '-', '.' and '_' (codes 97–122, 65–90, 48–57, 45,
            // 46, 95); a space or a non-English letter fails at the first such character.
            foreach (int c in ch)
            {
                if ((c <= 122 && c >= 97)
                   || (c <= 90 && c >= 65)
                   || (c == 45) || (c == 46) || (c == 95) || (c <= 57 && c >= 48))
                    continue;
                else
                {
                    UI.ShowAlertDialog("نام کاربری فقط می تواند شامل حروف انگلیسی و اعداد و کاراکترهای ( . , - , _ ) باشد - استفاده از کاراکتر فاصله نیز مجاز نیست");
                    return;
                }
            }


            if (txtUsername.Text.Length < 4)
            {
                UI.ShowAlertDialog("نام کاربری حداقل باید 4 حرف باشد");
                return;
            }

            if (txtPassword.Text.IndexOf('\'')!=-1)
            {
                UI.ShowAlertDialog("گذرواژه  نمی تواند شامل کاراکتر ' باشد");
                return;
            }

            if (txtUsername.Text == "...")
            {
                UI.ShowAlertDialog("نمی توانید از این نام کاربری استفاده کنید");
                return;
            }

            // A name with no cased letters reads the same in both cases, so "1234" or "_-._" is
            // rejected; one English letter is enough to pass.
            if (txtUsername.Text.ToUpper() == txtUsername.Text.ToLower())
            {
                UI.ShowAlertDialog("نام کاربری باید فقط شامل کاراکتر های انگلیسی باشد");
                return;
            }

            if (txtPassword.Text.Length < 4)
            {
                UI.ShowAlertDialog("گذرواژه حداقل باید 4 حرف باشد");
                return;
            }

            if(txtNickName.Text == "...")
            {
                UI.ShowAlertDialog("نمی توانید از این نام مستعار استفاده کنید");
                return;
            }

            int age;
            // A parse failure and any value outside 5–130 inclusive give the same alert; "4" and
            // "131" fail, while "5" and "130" pass.
            if (!int.TryParse(txtAge.Text, out age) || age < 5 || age > 130)
            {
                UI.ShowAlertDialog("لطفا سن را به صورت عددی بین 5 تا 130 وارد کنید");
                return;
            }

            // '!' separates the fields of the SMS body built in Check, so it is barred here and in
            // the nickname; the username's character rule already excludes it.
            if (txtPassword.Text.IndexOf("!") != -1)
            {
                UI.ShowAlertDialog("گذرواژه نمی تواند شامل ! باشد");
                return;
            }

            if (txtNickName.Text.IndexOf("!") != -1)
            {
                UI.ShowAlertDialog("نام مستعار نمی تواند شامل ! باشد");
                return;
            }


            if (txtPassword.Text != txtRePassword.Text)
            {
                UI.ShowAlertDialog("گذرواژه های وارد شده با یکدیگر یکسان نیست");
                return;
            }




            bool isAvalible = false;
            // Is the Internet connection active?
            var networkInfo = ((ConnectivityManager)UI.actLoginActivity.GetSystemService(Context.ConnectivityService)).ActiveNetworkInfo;

            // The active network comes from UI.actLoginActivity's connectivity service; if there
            // is none, or it is not connected, the method stops with a toast.
            if ((networkInfo != null) && networkInfo.IsConnected)
            {
                isAvalible = true;
            }



            if (!isAvalible)
            {
                UI.ShowToast("ارتباط با اینترنت لازم است. لطفا اتصال اینترنت را بررسی کنید", ToastLength.Long);
                return;
            }

            if (prg == null)
            {
                prg = new ProgressDialog(this);
            }
            prg.SetTitle("حکم آنلاین");
            prg.SetMessage("لطفا منتظر بمانید");
            prg.Show();
            // The username lookup runs off the UI thread, and the progress dialog stays up until
            // Check dismisses it.
            new Thread(new ThreadStart(Check)).Start();
        }

        void Check()
        {
            WebService ws = new WebService();
            bool res = false;

            // If the service throws, res stays false and the flow goes on as if the name were
            // free.
            try
            {
                res = ws.CheckUserName(txtUsername.Text);
            }
            catch
            { 
            }
            // Dialogs and StartActivity must run on the UI thread, so the rest of the work is
            // posted back to it.
            this.RunOnUiThread(() =>
                {
                    prg.Dismiss();
                    if (res)
                    {
                        UI.ShowAlertDialog("این نام کاربری قبلا استفاده شده است. لطفا نام کاربری دیگری را انتخاب کنید");
                        return;
                    }


                    // Example: user "ali_1", password "pass1", nickname "Ali" and age "25" give
                    // "signup!ali_1!pass1!Ali!25!", followed by the chosen spinner item.
                    var messageBody = "signup!" + txtUsername.Text + "!" + txtPassword.Text + "!" + txtNickName.Text + "!" + txtAge.Text + "!" + spnSex.SelectedItem?.ToString();

                    UI.ShowToast("متن پیام ثبت نام را بدون تغییر ارسال کنید. در غیر اینصورت ثبت نام انجام نخواهد شد.", ToastLength.Long);

                    // ActionView on an smsto: URI opens a messaging app with the sms_body extra
                    // filled in; the message is sent from that app.
                    var smsIntent = new Intent(Intent.ActionView, AUri.Parse("smsto:+100000000000")); 
                    smsIntent.PutExtra("sms_body", messageBody);
                    smsIntent.SetFlags(ActivityFlags.NewTask); 
                    StartActivity(smsIntent); 
                });
        }
    }
}
