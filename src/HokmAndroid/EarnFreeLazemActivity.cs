/*
 * Lets a player watch a rewarded ad to earn a reward. OnCreate preloads one ad and keeps its load
 * callback in the static lcb, which the click handler and both nested callback classes read and
 * replace. The callback holds the ad, and its AutoPlay flag decides whether the ad shows as soon
 * as it loads. Any failure, or the ad opening, sets lcb to null so the next click starts a fresh
 * load. A granted reward preloads the next ad while the activity is alive.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Gms.Ads.Rewarded;
using Android.Gms.Ads;

namespace HokmAndroid
{
    [Activity(Label = "حکم آنلاین - جایزه")]
    public class EarnFreeLazemActivity : HokmActivity
    {
        public Button btnLoadAd;

        /// <summary>
        /// Static so CreateAd and the callbacks can reach the live activity; OnDestroy clears it,
        /// and the reward handler checks it before preloading.
        /// </summary>
        private static Activity Instance;

        public static LoadCallBack lcb = null;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.earnfreelazem);
            btnLoadAd = FindViewById<Button>(Resource.Id.btnLoadAd);
            btnLoadAd.Click += EarnFreeLazemActivity_Click;
            // Must be set before CreateAd runs, because the ad and its callback are built on
            // Instance.
            Instance = this;
            lcb = CreateAd(false);
        }

        protected override void OnDestroy()
        {
            Instance = null;
            lcb = null;
            base.OnDestroy();
        }

        /// <summary>
        /// With autoPlay true the ad shows the moment it finishes loading; with false it only loads
        /// and then waits for a click.
        /// </summary>
        public static LoadCallBack CreateAd(bool autoPlay)
        {
            RewardedAd ad = new RewardedAd(Instance, "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX");
            AdRequest request = new AdRequest.Builder().Build();
            // The user name and a fixed custom-data string are attached for server-side
            // verification, so the ad network's reward notice identifies who earned it.
            ad.SetServerSideVerificationOptions(new ServerSideVerificationOptions.Builder().SetUserId(Hokm.UserName).SetCustomData("FreeLazemCustomData").Build());
            LoadCallBack callback = new LoadCallBack(ad,Instance,autoPlay);
            ad.LoadAd(request, callback);

            return callback;
        }

        private void EarnFreeLazemActivity_Click(object sender, System.EventArgs e)
        {

            // There are four cases. With no ad in flight, a load starts that plays when it
            // arrives. A loaded ad shows now. An ad still loading and not yet set to play is
            // switched to play on load. One already set to play only gets the wait message.
            if (lcb == null)
            {
                lcb = CreateAd(true);
                UI.ShowToast("تبلیغ در حال بارگیری، لطفا منتظر بمانید", ToastLength.Short);
            }
            else
            {
                if (!lcb.AutoPlay)
                {
                    if (lcb.ad.IsLoaded)
                    {
                        lcb.ShowAd();
                    }
                    else
                    {
                        UI.ShowToast("تبلیغ هنوز بارگیری نشده، لطفا منتظر بمانید", ToastLength.Short);
                        // OnRewardedAdLoaded reads this flag, so the click is honoured when
                        // loading ends.
                        lcb.AutoPlay = true;
                    }
                }
                else
                {
                    UI.ShowToast("تبلیغ هنوز بارگیری نشده، لطفا منتظر بمانید", ToastLength.Short);
                }
            }
        }

        public class LoadCallBack : RewardedAdLoadCallback
        {
            public bool AutoPlay = true;
            public RewardedAd ad;
            private Activity activity;

            public LoadCallBack(RewardedAd ad,Activity activity,bool autoPlay)
            {
                this.ad = ad;
                this.activity = activity;
                AutoPlay = autoPlay;
            }

            public override void OnRewardedAdFailedToLoad(int p0)
            {
                var errrorString = "خطا در بارگیری تبلیغ";
                // Code 3 gets its own message and every other code gets the general one; the code
                // itself is passed along to the dialog.
                if (p0 == 3)
                {
                    errrorString = "در حال حاضر تبلیغی برای نمایش برای شما وجود ندارد";
                }
                UI.ShowAlertDialog(errrorString,p0.ToString());
                // Clearing lcb makes the next click start a new load.
                lcb = null;
            }

            public override void OnRewardedAdLoaded()
            {
                if (AutoPlay)
                {
                    ShowAd();
                }
            }

            internal void ShowAd()
            {
                ad.Show(activity, new ShowCallBack());
            }


        }

        private class ShowCallBack : RewardedAdCallback
        {
            public override void OnRewardedAdFailedToShow(int p0)
            {
                UI.ShowToast("خطا در نمایش تبلیغ " + p0, ToastLength.Short);
                lcb = null;
            }

            public override void OnUserEarnedReward(IRewardItem p0)
            {
                UI.ShowToast("جایزه برای شما ثبت خواهد شد", ToastLength.Long);
                if (Instance != null)
                    lcb = CreateAd(false);
            }

            public override void OnRewardedAdOpened()
            {
                // A rewarded ad is shown only once, so the handle is dropped when it opens; the
                // reward handler then preloads a fresh one.
                lcb = null;
            }

            
        }
    }
}
