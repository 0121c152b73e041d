/*
 * Tests of the lobby's options menu: the settings screen and its saved preferences, the free
 * reward ad flow, and the web links in the options sub-menu. The settings test changes statics and
 * preferences, so its finally block sets the group back to 5, removes every settings key and
 * reruns SettingActivity.InitializeSetting to restore the defaults for later tests.
 */
using System.Drawing;
using System.Linq;
using Android;
using Android.Content;
using Android.Widget;
using ShareNameSpace;
using Xunit;

namespace HokmAndroid.Tests
{
    public class MenuTests
    {
        [Fact] // job 28: settings
        public void SettingsAreSavedAndReadBackAtTheNextStart()
        {
            App.Lobby();
            try
            {
                App.Do("menu", "choose تنظیمات");
                App.Until(() => App.Shows("SettingActivity"));
                // Defaults: sound and vibration on, join decline and private chat blocking off.
                Assert.True(App.Checked("chkPlaySound") && App.Checked("chkVibration") && !App.Checked("chkDeclineJoin") && !App.Checked("chkDisablePV"));
                App.Do("tap chkPlaySound", "tap chkVibration", "tap chkDeclineJoin", "tap chkDisablePV", "type txtDeclineJoinMSG فردا بازی می کنم");
                App.Do("tap btnPickColor");
                // At group 5 the color picker is refused with a VIP-only notice, and cancelling
                // keeps the settings screen open.
                Assert.Equal("برای انتخاب رنگ متن باید عضو ویژه باشید", App.DialogMessage);
                App.Do("cancel");
                Assert.True(App.Shows("SettingActivity"));
                // Group 4 counts as VIP (see IsVip in the moderator tests), so the picker opens.
                Hokm.GroupNumber = 4;
                App.Do("tap btnPickColor");
                App.Until(() => App.Shows("PickColorActivity"));
                // Sliders at 200, 100 and 50 must give Color.FromArgb(200, 100, 50); the
                // comparison uses ToArgb, so only the color value counts.
                App.Do("seek PickColor_SeekRed 200", "seek PickColor_SeekGreen 100", "seek PickColor_SeekBlue 50", "tap PickColor_btnOK");
                App.Until(() => App.Shows("SettingActivity"));
                // Shared check of every changed setting, run once after editing and again after
                // reloading.
                void Changed()
                {
                    Assert.False(Sound.Enable || Sound.EnableVibration);
                    Assert.True(SettingActivity.stDeclineJoin && SettingActivity.stDisablePV);
                    Assert.Equal("فردا بازی می کنم", SettingActivity.stDeclineMessage);
                    Assert.Equal(Color.FromArgb(200, 100, 50).ToArgb(), SettingActivity.stmyColor.ToArgb());
                }
                Changed();

                // the next start: the statics back to their defaults, then read from the saved preferences
                Sound.Enable = Sound.EnableVibration = true;
                // Putting the statics back to their defaults before InitializeSetting shows the
                // values come from the saved preferences, not from memory.
                SettingActivity.stDeclineJoin = SettingActivity.stDisablePV = false;
                SettingActivity.stDeclineMessage = "";
                SettingActivity.stmyColor = Color.Black;
                Device.Run(SettingActivity.InitializeSetting);
                Changed();
            }
            finally
            {
                Hokm.GroupNumber = 5;
                // Removes each settings key so the next InitializeSetting falls back to the
                // defaults.
                Device.Run(() => UI.actLoginActivity.GetSharedPreferences("hokm", FileCreationMode.Private).Edit()
                    .Remove(SettingActivity.PlaySound).Remove(SettingActivity.Vibration).Remove(SettingActivity.TextColor)
                    .Remove(SettingActivity.DeclineJoin).Remove(SettingActivity.DeclineMessage).Remove(SettingActivity.DisablePV).Commit());
                Device.Run(SettingActivity.InitializeSetting);
            }
        }

        [Fact] // job 29: free reward
        public void FreeRewardShowsTheRewardedAdOrTheNotice()
        {
            App.Lobby();
            // Choosing the item only asks the server; the screen depends on its reply.
            App.Sends("CanUserEarnFreeLazemByWatchingRewardedAds", "menu", "choose دریافت جایزه");
            var n = Device.Events.Count;
            // A reply of 1 opens the reward screen and loads a rewarded ad.
            App.Send("UserCanEarnFreeLazemByWatchingRewardedAds 1");
            App.Until(() => App.Shows("EarnFreeLazemActivity") && App.Event("ad: rewarded loaded", n));
            App.Do("tap btnLoadAd");
            // Watching the ad ends in a toast saying the reward will be recorded.
            App.Until(() => App.Event("toast: جایزه برای شما ثبت خواهد شد", n));
            App.Do("back");
            // A reply of 0 shows a notice instead of the screen.
            App.Send("UserCanEarnFreeLazemByWatchingRewardedAds 0");
            App.Until(() => App.DialogMessage == "در حال حاضر به دست آوردن لازم رایگان غیرفعال است");
            App.Do("ok");
        }

        [Fact] // job 30: web links
        public void OptionsSubMenuOpensEachPage()
        {
            App.Lobby();
            // Account query appended to the pages that need the signed-in user, here editing the
            // profile and buying the pincode.
            var account = "&username=ali&password=secret";
            // Titles and expected links alternate, so the loop steps by two and reads pairs.
            var pages = new[]
            {
                "ویرایش پروفایل", HokmLinks.GetLink(Links.EditProfile) + account,
                "عضویت ویژه", HokmLinks.GetLink(Links.BuyPincode) + account,
                "راهنمای عضویت ویژه", HokmLinks.GetLink(Links.HelpToVIP),
                "ارسال تیکت پشتیبانی", HokmLinks.GetLink(Links.Ticket),
                "تماس با حکم آنلاین", HokmLinks.GetLink(Links.ContactUs),
                "حکم آنلاین در شبکه های اجتماعی", HokmLinks.GetLink(Links.RenvaRelSocialNetworks),
                "انجمن حکم آنلاین", HokmLinks.GetLink(Links.Forum),
                "آمار بازیکنان", HokmLinks.GetLink(Links.Statistics),
                "لیگ فصلی", HokmLinks.GetLink(Links.SeasonLeague),
                "قوانین", HokmLinks.GetLink(Links.Rules),
                "راهنما", HokmLinks.GetLink(Links.Help),
                "درباره ما", HokmLinks.GetLink(Links.AboutMe),
                "سایت حکم آنلاین", HokmLinks.GetLink(Links.RenvaRelSite),
            };
            for (var i = 0; i < pages.Length; i += 2)
            {
                var n = Device.Events.Count;
                App.Do("menu", "choose گزینه ها", "choose " + pages[i]);
                // The first "open" event after the choice must be exactly that page's link.
                Assert.Equal("open link " + pages[i + 1], Device.Events.Skip(n).FirstOrDefault(e => e.StartsWith("open ")));
            }
        }
    }
}
