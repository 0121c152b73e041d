/*
 * Makes sure the app holds the read-phone-state permission before going on. CheckPermission
 * finishes with Ok at once if the permission is granted. Otherwise it requests it, first through
 * an explanatory dialog when Android says a rationale should be shown. Each answer comes back to
 * OnRequestPermissionsResult, which loops back to CheckPermission until the permission is granted
 * or denied for good, in which case the app exits.
 */
using Android.App;
using Android.OS;
using Android.Content.PM;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V4.App;
using Android.Content;

namespace HokmAndroid
{
    [Activity(Label = "دسترسی")]
    public class GetPermissionActivity : HokmActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            CheckPermission();
        }

        void CheckPermission()
        {
            // Denied covers both "never asked" and "refused"; the rationale check below tells them
            // apart only after a first refusal.
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadPhoneState) == Permission.Denied)
            {
                if (ActivityCompat.ShouldShowRequestPermissionRationale(this, Android.Manifest.Permission.ReadPhoneState))
                {
                    AlertDialog.Builder adb = new AlertDialog.Builder(this);
                    adb.SetTitle("دسترسی");
                    adb.SetMessage("حکم آنلاین برای اجرا نیاز به دسترسی به تلفن دارد");
                    // The dialog can't be cancelled, so the user must pick one of the two buttons
                    // and the flow can't stall on a dismissed dialog.
                    adb.SetCancelable(false);
                    adb.SetPositiveButton("باشه", delegate { RequestForPermission(); });
                    // The negative button doesn't refuse the permission. It opens a second dialog
                    // giving the reason, and that dialog's only button also requests the
                    // permission.
                    adb.SetNegativeButton("چرا؟", delegate
                    {
                        AlertDialog.Builder adb2 = new AlertDialog.Builder(this);
                        adb2.SetTitle("توضیحات");
                        adb2.SetMessage("حکم آنلاین برای ایجاد محیطی سالم از ورود افرادی که فحاشی می کنند جلوگیری می کند. این نرم افزار برای شناسایی این افراد از شناسه ی دستگاه استفاده می کند. بنابراین این دسترسی مورد نیاز است.");
                        adb2.SetPositiveButton("متوجه شدم", delegate { RequestForPermission(); });
                        // Exceptions from Show are swallowed, so if a dialog can't be shown, no
                        // request is made from it.
                        try
                        {
                            adb2.Show();
                        }catch { }
                    });
                    try
                    {
                        adb.Show();
                    }
                    catch { }
                }
                else
                    RequestForPermission();
            }
            else
            {
                // This is the only place a result is set, so the caller only ever sees Ok.
                SetResult(Result.Ok);
                Finish();
            }
        }

        void RequestForPermission()
        {
            ActivityCompat.RequestPermissions(this, new string[] { Android.Manifest.Permission.ReadPhoneState }, 0);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Denied for good ("don't ask again"): a new request would be refused at once, again and
            // again, so the app says why it can't run and ends.
            if (grantResults.Length > 0 && grantResults[0] == Permission.Denied && !ActivityCompat.ShouldShowRequestPermissionRationale(this, Android.Manifest.Permission.ReadPhoneState))
            {
                AlertDialog.Builder adb = new AlertDialog.Builder(this);
                adb.SetMessage("حکم آنلاین برای اجرا نیاز به دسترسی به تلفن دارد");
                adb.SetCancelable(false);
                adb.SetPositiveButton("باشه", delegate { Hokm.ExitApplication(); });
                adb.Show();
            }
            else
                CheckPermission();
        }
        
    }
}
