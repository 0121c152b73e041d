/*
 * Lets the player pick a hokm value and sends the choice through Commands.SetHokm. Each button
 * sends its value and closes the activity. If nothing is chosen within 30 seconds, the timer sends
 * Hokm.Del instead. The player's five hand cards are drawn from Hokm.MyCards. The back button only
 * plays a sound, so the screen is not left without a choice.
 */
using System;

using Android.App;
using Android.OS;

using Android.Widget;

using Android.Graphics;

using Android.Views;
using System.Timers;

namespace HokmAndroid
{
    [Activity(Label = "حکم کنید", Icon = "@drawable/icon")]
    public class SelectHokmActivity : HokmActivity
    {
        Timer tmrSelectHokm;

        #region HokmActivity Members

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            try
            {
                SetContentView(Resource.Layout.SelectHokm);

                var llSaresNare = FindViewById<LinearLayout>(Resource.Id.llSaresNare);
                // Invisible keeps the row's space in the layout, so the other views stay in place
                // whether or not the room's EnablSaresNares flag is set.
                if (Hokm._ClientRoom.EnablSaresNares)
                    llSaresNare.Visibility = ViewStates.Visible;
                else
                    llSaresNare.Visibility = ViewStates.Invisible;

                // timer
                tmrSelectHokm = new Timer(30000);
                // Runs on a timer thread rather than the UI thread once 30000 ms pass, and sends
                // the same value as btnDel.
                tmrSelectHokm.Elapsed += (a, c) =>
                {
                    Commands.SetHokm(ShareNameSpace.Hokm.Del);
                    Finish();
                };
                tmrSelectHokm.Start();

                FindViewById<ImageView>(Resource.Id.btnDel).Click += (a, c) =>
                {
                    Commands.SetHokm(ShareNameSpace.Hokm.Del);
                    Finish();
                };

                FindViewById<ImageView>(Resource.Id.btnGishniz).Click += (a, c) =>
                {
                    Commands.SetHokm(ShareNameSpace.Hokm.Gishniz);
                    Finish();
                };

                FindViewById<Button>(Resource.Id.btnKhalVasat).Click += (a, c) =>
                {
                    Commands.SetHokm(ShareNameSpace.Hokm.KhalVasat);
                    Finish();
                };

                FindViewById<ImageView>(Resource.Id.btnKhesht).Click += (a, c) =>
                {
                    Commands.SetHokm(ShareNameSpace.Hokm.Khesht);
                    Finish();
                };

                FindViewById<ImageView>(Resource.Id.btnNares).Click += (a, c) =>
                {
                    Commands.SetHokm(ShareNameSpace.Hokm.Nares);
                    Finish();
                };

                FindViewById<ImageView>(Resource.Id.btnPik).Click += (a, c) =>
                {
                    Commands.SetHokm(ShareNameSpace.Hokm.Pik);
                    Finish();
                };

                FindViewById<ImageView>(Resource.Id.btnSares).Click += (a, c) =>
                {
                    Commands.SetHokm(ShareNameSpace.Hokm.Sares);
                    Finish();
                };

                FindViewById<ImageView>(Resource.Id.btnTakNares).Click += (a, c) =>
                {
                    Commands.SetHokm(ShareNameSpace.Hokm.TakNares);
                    Finish();
                };

                // naghshe be dast
                FindViewById<ImageView>(Resource.Id.imgHandCard1).
                    SetImageResource(Login.GetResourceIdByResourceName(Hokm.MyCards.Substring(0, 3)));
                // MyCards holds three characters per card, each used as a resource name. Card n
                // starts at offset 3*(n-1), so card 2 is characters 3 to 5 and card 5 is
                // characters 12 to 14. A string shorter than 15 characters makes Substring throw,
                // and the catch below reports it.
                FindViewById<ImageView>(Resource.Id.imgHandCard2).
                    SetImageResource(Login.GetResourceIdByResourceName(Hokm.MyCards.Substring(3, 3)));
                FindViewById<ImageView>(Resource.Id.imgHandCard3).
                    SetImageResource(Login.GetResourceIdByResourceName(Hokm.MyCards.Substring(6, 3)));
                FindViewById<ImageView>(Resource.Id.imgHandCard4).
                    SetImageResource(Login.GetResourceIdByResourceName(Hokm.MyCards.Substring(9, 3)));
                FindViewById<ImageView>(Resource.Id.imgHandCard5).
                    SetImageResource(Login.GetResourceIdByResourceName(Hokm.MyCards.Substring(12, 3)));
            }
            catch (Exception ex)
            {
                // Any failure while building the screen, such as a missing view or a short card
                // string, is shown as an alert. The timer is started before the cards are drawn,
                // so it may already be running by then.
                UI.ShowAlertDialog("خطا\r\n" + ex.Message);
            }
        }
        #endregion

        protected override void OnDestroy()
        {
            // Null-conditional because OnCreate may have thrown before the timer was created.
            // Stopping the timer keeps a late Elapsed from sending a choice after the screen is
            // gone.
            tmrSelectHokm?.Stop();
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            Hokm.Ding();
        }
    }
}
