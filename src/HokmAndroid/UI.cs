/*
 * Holds app-wide UI state and helpers for alert and yes/no dialogs, one shared progress dialog,
 * toasts, activity launching and a countdown notification. Alert and question dialogs go through a
 * queue and are shown one at a time. While one is on screen, both this class's gate and
 * DoRecieveCommands.AllowPopAndDo are closed, and when the queue runs empty
 * DoRecieveCommands.PopAndDo is called. Most work is posted through
 * actLoginActivity.RunOnUiThread, so actLoginActivity must be set and Intialize must run before
 * any dialog or notification call. Dialogs and toasts are built against activeActivity, which must
 * also be an Android Context or the cast throws.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Timers;
using Android.Support.V4.App;


namespace HokmAndroid
{
    public class UI
    {
        /// <summary>
        /// Shared by every screen. It is created lazily on the first show and set back to null on
        /// dismiss, so the next show binds to whichever activity is active then.
        /// </summary>
        private static ProgressDialog progressDialog = null;

        //--------------------------------------------------------------------------------
        public static Login actLoginActivity;

        //--------------------------------------------------------------------------------
        public static IHokmActivity activeActivity;

        //--------------------------------------------------------------------------------
        public static void StartActivityForResult(Android.App.Activity act)
        {
            // Only act's type is used; Android creates the screen from the intent.
            var intent = new Intent(actLoginActivity, act.Class);
            // Always starts from the login activity, whichever screen is active.
            actLoginActivity.StartActivityForResult(intent, Login.REQUEST_ALAKI);
        }

        internal static void CloseActivity(Activity act)
        {
            // This goes through the activity's back-press handling, so any OnBackPressed override
            // in act runs.
            act.OnBackPressed();
        }

        //--------------------------------------------------------------------------------
        public static ChatBoxActivity actChatBox;
        //--------------------------------------------------------------------------------
        public static OnlineUsersActivity actOnlineUsers;
        //--------------------------------------------------------------------------------
        public static FriendListActivity actFriendList;
        //--------------------------------------------------------------------------------                

        //--------------------------------------------------------------------------------                                
        private static bool AllowPop = true;

        //--------------------------------------------------------------------------------
        private static Queue<AlertDialog.Builder> alertDialogQU;

        //--------------------------------------------------------------------------------
        public static void ShowAlertDialog(string message)
        {
            ShowAlertDialog("حکم آنلاین", message);
        }

        //--------------------------------------------------------------------------------
        public static void ShowAlertDialog(string title, string message)
        {
            // Posted to the UI thread, so callers on network or timer threads can use it. The
            // builder is queued rather than shown directly, so alerts raised from several threads
            // appear one after another.
            actLoginActivity.RunOnUiThread(() =>
            {
                var ab = new AlertDialog.Builder((Context)activeActivity);
                ab.SetTitle(title);
                ab.SetMessage(message);
                // Not cancelable, so pressing the button is the only way to close it, and that
                // press is what reopens the gates for the next alert.
                ab.SetCancelable(false);
                ab.SetPositiveButton("OK", (a, c) =>
                {
                    // Both gates must reopen before popping, or PopAndShowAlert would return at
                    // once and later alerts would stay queued.
                    DoRecieveCommands.AllowPopAndDo = true;
                    AllowPop = true;
                    PopAndShowAlert();
                });

                alertDialogQU.Enqueue(ab);
                // If another alert is on screen, AllowPop is false and this call returns, so the
                // builder waits until that alert's button is pressed. For example, with two alerts
                // queued back to back, the first shows now and the second shows after the first
                // one's OK.
                PopAndShowAlert();
            });
        }

        //--------------------------------------------------------------------------------
        private static void PopAndShowAlert()
        {
            actLoginActivity.RunOnUiThread(() =>
            {
                // A closed gate means a dialog is visible. The queued builder is shown later, from
                // that dialog's button handler.
                if (AllowPop == false)
                {
                    return;
                }
                AllowPop = false;
                // Closing DoRecieveCommands.AllowPopAndDo here keeps it false for as long as the
                // dequeued dialog stays on screen.
                DoRecieveCommands.AllowPopAndDo = false;
                // When the queue is empty, both gates reopen and control passes to
                // DoRecieveCommands.PopAndDo, so queued commands resume once no alert is pending.
                if (alertDialogQU.Count == 0)
                {
                    AllowPop = true;
                    DoRecieveCommands.AllowPopAndDo = true;
                    DoRecieveCommands.PopAndDo();
                    return;
                }
                // Each builder is shown once and then dropped. Its button handler is what calls
                // back here for the next one.
                alertDialogQU.Dequeue().Show();

                Sound.Play(Sound.HokmSound.Ask);
            });
        }

        //--------------------------------------------------------------------------------
        public static void ShowProgressDialog()
        {
            // Uses ShowProgressDialog_message, which callers set beforehand. It starts empty,
            // which gives a dialog with a blank message.
            ShowProgressDialog("حکم آنلاین", ShowProgressDialog_message);
        }

        //--------------------------------------------------------------------------------
        public static string ShowProgressDialog_message = "";

        //--------------------------------------------------------------------------------
        public static void ShowProgressDialog(string title, string message)
        {
            // This is not posted to the UI thread, so it must be called on it. A dialog that is
            // already open is reused, and only its title and message change.
            if (progressDialog == null)
            {
                progressDialog = new ProgressDialog((Context)activeActivity);
            }
            progressDialog.SetTitle(title);
            progressDialog.SetMessage(message);
            progressDialog.SetCancelable(false);
            progressDialog.Show();
        }
        //--------------------------------------------------------------------------------
        public static void DismissProgressDialog()
        {
            // Does nothing if no dialog is open, so calling it more than once is harmless.
            if (progressDialog != null)
            {
                progressDialog.Dismiss();
                progressDialog = null;
            }
        }

        //--------------------------------------------------------------------------------        
        public static void Ask(string message, MessageDelegate yes, MessageDelegate no)
        {
            Ask("حکم آنلاین", message, yes, no, "بله", "خیر");
        }

        //--------------------------------------------------------------------------------        
        public delegate void MessageDelegate();

        //--------------------------------------------------------------------------------        
        public static void Ask(string title, string message, MessageDelegate yes, MessageDelegate no, string Positive = "بله", string Negative = "خیر")
        {
            // Uses the same queue and gates as ShowAlertDialog. The two buttons differ only in
            // which callback they run.
            actLoginActivity.RunOnUiThread(delegate ()
            {
                var ab = new AlertDialog.Builder((Context)activeActivity);
                ab.SetTitle(title);
                ab.SetMessage(message);
                ab.SetCancelable(false);
                ab.SetPositiveButton(Positive, (a, c) =>
                {
                    // The callback runs while AllowPop is still false, so an Ask or alert issued
                    // inside it is queued rather than shown. On the UI thread RunOnUiThread runs
                    // at once, PopAndShowAlert sees the closed gate, and the lines below then
                    // reopen it and pop, so the new dialog appears right after this one closes.
                    if (yes != null)
                    {
                        yes();
                    }
                    DoRecieveCommands.AllowPopAndDo = true;
                    AllowPop = true;
                    PopAndShowAlert();
                });

                ab.SetNegativeButton(Negative, (a, c) =>
                {
                    if (no != null)
                    {
                        no();
                    }
                    DoRecieveCommands.AllowPopAndDo = true;
                    AllowPop = true;
                    PopAndShowAlert();
                });

                alertDialogQU.Enqueue(ab);
                PopAndShowAlert();
            });
        }

        //--------------------------------------------------------------------------------
        internal static void ShowToast(string p, ToastLength len)
        {
            actLoginActivity.RunOnUiThread(() =>
            {
                // Posted to the UI thread so any thread may call this. The toast is tied to
                // activeActivity.
                Android.Widget.Toast.MakeText((Context)activeActivity, p, len).Show();
            });
        }

        #region Return Notification
        /// <summary>
        /// Reused on every tick. Each Build makes a new Notification that replaces
        /// returnNotification.
        /// </summary>
        private static NotificationCompat.Builder returnNitficationBuilder;
        public static NotificationManager notiManager;
        private static Notification returnNotification;
        /// <summary>
        /// Fires on a thread-pool thread, and its handler moves the work onto the UI thread.
        /// </summary>
        private static System.Timers.Timer tmrDCReturnTimer;
        private static PendingIntent pintent;

        /// <summary>
        /// The same id is used on every Notify, so each tick replaces the shown notification
        /// instead of adding another.
        /// </summary>
        private const int RETURN_NOTIFICATION_ID = 100;

        //--------------------------------------------------------------------------------
        internal static void Intialize()
        {
            // Must run once before any dialog, notification or countdown, because it creates the
            // dialog queue and the timer that the other methods use without null checks.
            Hokm.CreateNotificationChannel();
            returnNitficationBuilder = new NotificationCompat.Builder(actLoginActivity, "CI2");
            alertDialogQU = new Queue<AlertDialog.Builder>();

            notiManager = (NotificationManager)actLoginActivity.GetSystemService(Context.NotificationService);
            // Tapping the notification reopens the app through the login activity's own intent.
            // CancelCurrent replaces any earlier pending intent for it.
            pintent = PendingIntent.GetActivity(actLoginActivity, 0, actLoginActivity.Intent, PendingIntentFlags.CancelCurrent);
            returnNotification = new Notification(Resource.Drawable.icon, "در صورت عدم باز گشت به بازی تا 90 ثانیه ی دیگر، 20 امتیاز از شما کسر خواهد شد");
            // This object is only updated and shown as is below Honeycomb. On newer versions each
            // tick replaces it with one built by the compat builder.
            returnNotification.Flags = NotificationFlags.AutoCancel | NotificationFlags.OngoingEvent | NotificationFlags.NoClear | NotificationFlags.ShowLights;

            returnNotification.LedARGB = Color.Red.ToArgb();
            returnNotification.LedOffMS = 200;
            returnNotification.LedOnMS = 200;
            // Ticks once a second but is only created here; StartReturnNotification starts it.
            tmrDCReturnTimer = new System.Timers.Timer(1000);
            tmrDCReturnTimer.Elapsed += new ElapsedEventHandler(tmrDCReturnTimer_Elapsed);
        }

        //--------------------------------------------------------------------------------        
        private static int ReturnSecondes;

        //--------------------------------------------------------------------------------
        private static void tmrDCReturnTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            actLoginActivity.RunOnUiThread(() =>
            {
                // Changed only on the UI thread, since every tick is posted here.
                ReturnSecondes--;
                // Reaching 0 ends the countdown. Starting from 60, that happens on the 60th tick,
                // about a minute after StartReturnNotification.
                if (ReturnSecondes == 0)
                {
                    // Stopping first means no later tick decrements past 0. The notification is
                    // then removed, Hokm.tmrDestroy is started and the room is left.
                    tmrDCReturnTimer.Stop();
                    Hokm.Log = "Leaves room";
                    notiManager.Cancel(RETURN_NOTIFICATION_ID);
                    Hokm.tmrDestroy.Start();
                    Commands.LeaveRoom();
                }
                else
                {
                    if (Android.OS.Build.VERSION.SdkInt < Android.OS.BuildVersionCodes.Honeycomb)
                    {
                        returnNotification.SetLatestEventInfo(
                        actLoginActivity,
                        "انتظار برای بازگشت به بازی",
                        string.Format("مهلت بازگشت به بازی {0}", ReturnSecondes),
                        pintent);
                    }
                    else
                    {
                        returnNitficationBuilder.SetAutoCancel(true)
                            .SetOngoing(true)
                            .SetContentIntent(pintent)
                            .SetContentTitle("انتظار برای بازگشت به بازی")
                            .SetSmallIcon(Resource.Drawable.icon)
                            .SetLights(Color.Red.ToArgb(), 200, 200)
                            .SetVibrate(null)
                            .SetSound(null)
                            .SetProgress(60, ReturnSecondes, false)
                            .SetContentText(string.Format("مهلت بازگشت به بازی {0}", ReturnSecondes));

                        returnNotification = returnNitficationBuilder.Build();
                    }
                    ShowNotification(RETURN_NOTIFICATION_ID, returnNotification);
                }
            });
        }

        //--------------------------------------------------------------------------------        
        internal static void ShowNotification(int id, Notification n)
        {
            notiManager.Notify(id, n);
        }

        //--------------------------------------------------------------------------------
        internal static void StartReturnNotification()
        {
            Sound.Play(Sound.HokmSound.Shock);            
            // Restarts from 60 even if a countdown is already running.
            ReturnSecondes = 60;
            tmrDCReturnTimer.Start();
        }

        //--------------------------------------------------------------------------------
        internal static void StopReturnNotification()
        {
            // The null-conditional calls make this do nothing before Intialize. ReturnSecondes is
            // not reset here; only StartReturnNotification sets it.
            notiManager?.Cancel(RETURN_NOTIFICATION_ID);
            tmrDCReturnTimer?.Stop();
        }
        #endregion
    }

}
