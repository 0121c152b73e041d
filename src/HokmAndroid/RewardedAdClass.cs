/*
 * Loads and shows a rewarded ad before the online users list is requested. LoadIfIsNeeded starts a
 * load only while NeedToLoadAgain is set. ShowIfAvailable shows the ad only once it has loaded,
 * then sets the flag again and starts the next load. Whether the ad is closed, fails to show or is
 * not ready, the flow ends in Commands.AskOnlineUsers.
 */
using Android.Content;
using Android.Gms.Ads.Rewarded;

namespace HokmAndroid
{
    class RewardedAdClass
    {
        /// <summary>
        /// True means no load is pending or held. It turns false once a load starts and true again
        /// after the ad is shown.
        /// </summary>
        public static bool NeedToLoadAgain = true;

        private static string adUintId = "ca-app-pub-0000000000000000/0000000000";

        static AdLoadCallback Ad;

        internal static void LoadIfIsNeeded()
        {
            if (NeedToLoadAgain)
            {
                var adUnit = new RewardedAd((Context)UI.activeActivity, adUintId);
                // Tags the ad with the user name and a fixed custom string for server-side reward
                // verification.
                adUnit.SetServerSideVerificationOptions(new ServerSideVerificationOptions.Builder().SetUserId(Hokm.UserName).SetCustomData("OnlineUsersList").Build());

                Ad = new AdLoadCallback(adUnit);
                Ad.Ad.LoadAd(new Android.Gms.Ads.AdRequest.Builder().Build(), Ad);
                NeedToLoadAgain = false;
            }
        }

        internal static void ShowIfAvailable()
        {
            if (!NeedToLoadAgain && Ad != null && Ad.Ad.IsLoaded)
            {
                Ad.Ad.Show(UI.actLoginActivity, new RewardResult());
                NeedToLoadAgain = true;

                LoadIfIsNeeded();
            }
            else
                Commands.AskOnlineUsers();
        }
    }

    /// <summary>
    /// Load callback that holds the rewarded ad it loads.
    /// </summary>
    class AdLoadCallback : RewardedAdLoadCallback
    {
        public RewardedAd Ad;

        public AdLoadCallback(RewardedAd ad)
        {
            Ad = ad;
        }
    }

    /// <summary>
    /// Asks for the online users list once the ad is closed or fails to show.
    /// </summary>
    class RewardResult : RewardedAdCallback
    {
        public override void OnRewardedAdClosed()
        {
            Commands.AskOnlineUsers();
        }

        public override void OnRewardedAdFailedToShow(int p0)
        {
            Commands.AskOnlineUsers();
        }
    }
}
