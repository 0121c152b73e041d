/*
 * End-to-end tests of login, logout, alerts and app shutdown, driven through the App and Device
 * helpers. Each test scripts UI actions, feeds server lines with App.Send and checks the lines the
 * client sends (App.Sends, App.Server.WaitFor), dialogs, stored preferences and the Device.Events
 * log. Most tests begin from LoggedOut or App.Lobby and so rely on the shared app state those
 * helpers leave behind. Event checks first take the log length as n and skip that many, so only
 * events recorded after the action count. Statics a test changes, such as the online timer or the
 * running app, are put back in finally blocks.
 */
using System.Diagnostics;
using System.Linq;
using Android;
using Android.Content;
using Android.Widget;
using Xunit;

namespace HokmAndroid.Tests
{
    public class LoginTests
    {
        /// <summary>
        /// Start of the dialog text shown when the server link ends; tests match it with StartsWith
        /// because more text can follow, and a server close puts a NewLine right after it.
        /// </summary>
        const string Disconnected = "ارتباط با سرور قطع شد";

        /// <summary>Logged in once, then logged out with back in the lobby: the login screen, no dialog.</summary>
        internal static void LoggedOut()
        {
            // Reaching the lobby first makes sure there is a session to leave, so the back press
            // always ends a logged-in session.
            App.Lobby();
            App.Do("back");
            // The login layout and the disconnect dialog appear together, so both are awaited
            // before the message is checked.
            App.Until(() => App.Layout(Resource.Layout.Login) && App.DialogMessage != null);
            Assert.StartsWith(Disconnected, App.DialogMessage);
            // Dismissing the dialog leaves the plain login screen that callers expect.
            App.Do("ok");
        }

        static void SavePassword(bool save)
        {
            // Taps only when the state differs, so calling it twice with the same value leaves the
            // box as requested.
            if (App.Checked("chkSavePassword") != save)
            {
                App.Do("tap chkSavePassword");
            }
        }

        static bool LoginEnabled()
        {
            // Reads the button's Enabled state through Device.Run, like the other UI reads in
            // these tests.
            return Device.Run(() => Device.Find("btnLogin").Enabled);
        }

        static string Pref(string key)
        {
            // Reads the private "hokm" preferences; the null default makes a missing key read as
            // null, which the unchecked save-password test relies on.
            return Device.Run(() => UI.actLoginActivity.GetSharedPreferences("hokm", FileCreationMode.Private).GetString(key, null));
        }

        static void Succeed()
        {
            // Canned success reply whose third token is the nickname that the first test reads
            // back from Hokm.NickName; the test then waits for the room list.
            App.Send("ClientInto ali Ali ali@example.com 09120000000 100 1 2 3 20 m 5 1 Tehran id fav 0", "LoginSuccessfull");
            App.Until(() => App.Layout(Resource.Layout.RoomList));
        }

        [Fact] // job 2: log in
        public void LogInReachesTheLobbySavesThePasswordAndReportsOnline()
        {
            LoggedOut();
            SavePassword(true);
            // Cleared so that the later check proves the nickname came from the login reply.
            Hokm.NickName = null;
            App.Do("type txtUserName ali", "type txtPassword secret");
            // The tap sends ClientInfo, carrying the hardware serial and 4, before the Login line
            // that is awaited next.
            Assert.Equal("ClientInfo " + Hokm.HardwareSerial + " 4", App.Sends("ClientInfo", "tap btnLogin"));
            Assert.Equal("Login ali secret", App.Server.WaitFor("Login"));
            // The button stays disabled while the login reply is outstanding.
            Assert.False(LoginEnabled());
            Succeed();
            Assert.Equal("Ali", Hokm.NickName);
            Assert.Equal("ali", Pref("username"));
            Assert.Equal("secret", Pref("password"));
            // The first wait lines up on one IAmOnline; the stopwatch then times the gap to the
            // next, which must fall within 9 to 11.5 seconds.
            App.Sends("IAmOnline", () => { });
            var clock = Stopwatch.StartNew();
            App.Sends("IAmOnline", () => { });
            Assert.InRange(clock.ElapsedMilliseconds, 9000, 11500);
            // A Ping carrying a number and a trailing 0 must also arrive within 25 seconds.
            Assert.Matches(@"^Ping \d+ 0$", App.Server.WaitFor("Ping", 25000));
        }

        [Fact] // empty fields and LoginFailed alert and let the user try again; unchecked "save password" keeps none
        public void LoginErrorsAlertAndAnUncheckedSavePasswordKeepsNoPassword()
        {
            LoggedOut();
            // Empty user name is checked before the password, so this dialog comes first even
            // though a password is typed.
            App.Do("type txtUserName ", "type txtPassword secret", "tap btnLogin");
            Assert.Equal("نام کاربری را وارد کنید", App.DialogMessage);
            App.Do("ok", "type txtUserName ali", "type txtPassword ", "tap btnLogin");
            Assert.Equal("گذرواژه را وارد کنید", App.DialogMessage);
            App.Do("ok", "type txtPassword wrong");
            // After logout there is no connection, yet the next tap still delivers Login, so
            // logging in works from the disconnected state.
            Assert.False(Network.Connected());
            Assert.Equal("Login ali wrong", App.Sends("Login", "tap btnLogin"));
            App.Send("LoginFailed \"گذرواژه اشتباه است\"");
            App.Until(() => App.DialogMessage == "گذرواژه اشتباه است");
            App.Do("ok");
            // After LoginFailed the button is enabled again, so the user can retry.
            Assert.True(LoginEnabled());
            SavePassword(false);
            App.Do("type txtPassword secret");
            Assert.Equal("Login ali secret", App.Sends("Login", "tap btnLogin"));
            Succeed();
            // With saving unchecked the user name is still stored, but the password key is gone
            // and reads as null.
            Assert.Equal("ali", Pref("username"));
            Assert.Null(Pref("password"));
        }

        [Fact] // an open alert holds the server's commands back until OK, then they run in order
        public void CommandsWaitBehindAnOpenAlert()
        {
            App.Lobby();
            // Log length before the commands, so earlier toasts cannot satisfy the checks.
            var n = Device.Events.Count;
            App.Send("MessageFromServer first", "ShowToast one 100", "ShowToast two 100");
            // The alert is up and the two toast commands sit queued in DoRecieveCommands.Qu, not
            // yet run.
            App.Until(() => App.DialogMessage == "first" && DoRecieveCommands.Qu.Count == 2);
            Assert.False(App.Event("toast: one", n));
            App.Do("ok");
            App.Until(() => App.Event("toast: two", n));
            // Filtering to toast events after n shows both toasts ran after OK, in the order sent.
            Assert.Equal(new[] { "toast: one", "toast: two" }, Device.Events.Skip(n).Where(e => e.StartsWith("toast: ")));
        }

        [Fact] // job 3: new version
        public void NewVersionAsksOrEndsTheAppAndOpensTheLink()
        {
            App.Lobby();
            var n = Device.Events.Count;
            App.Send("NewVersionAvailable \"نسخه جدید آمد\" http://links.example/new");
            App.Until(() => App.DialogMessage == "نسخه جدید آمد");
            // The optional update opens its link only after OK.
            Assert.False(App.Event("open link", n));
            App.Do("ok");
            Assert.True(App.Event("open link http://links.example/new", n));
            // Kill count baseline; a must-update ends the app, so the count has to rise by exactly
            // one.
            var kills = App.Kills;
            App.Send("NewVersionAvailableAndCantContinue \"باید به روز کنید\" http://links.example/must");
            // The message is on the screen, and the UI thread answers, while the app waits to end.
            App.Until(() => App.DialogMessage == "باید به روز کنید");
            // The app is still alive while its message is on screen.
            Assert.Equal(kills, App.Kills);
            App.Until(() => App.Kills == kills + 1);
            // The forced update opens its link without waiting for OK; the final OK only clears
            // the dialog left behind.
            Assert.True(App.Event("open link http://links.example/must", n));
            App.Do("ok");
        }

        [Fact] // job 33: log out and disconnects
        public void LogOutOrTheServerClosingShowsTheLoginScreenAndLoggingInAgainWorks()
        {
            LoggedOut();
            // Logging out also closes the connection.
            Assert.False(Network.Connected());
            App.Lobby();
            // The server ends the link: seen at once, though the app sends nothing meanwhile.
            Hokm.tmrOnline.Stop();
            try
            {
                App.Send("close");
                App.Until(() => App.Layout(Resource.Layout.Login) && App.DialogMessage != null, 5000);
            }
            finally
            {
                Hokm.tmrOnline.Start();
            }
            // On a server close the message continues on a new line after the disconnect text.
            Assert.StartsWith(Disconnected + System.Environment.NewLine, App.DialogMessage);
            App.Do("ok");
            App.Lobby();
        }

        [Fact] // job 34: exit; job 1: start (the start after it)
        public void BackOnTheLoginScreenEndsTheAppAndAStartRefillsTheForm()
        {
            LoggedOut();
            // The hardware serial carries an "Android:" prefix.
            Assert.StartsWith("Android:", Hokm.HardwareSerial);
            SavePassword(true);
            LoggedOut();
            // Kept to check later that the room list adapter survives the restart as the same
            // object.
            var adapter = Hokm.roomListAdapter;
            var kills = App.Kills;
            var clock = Stopwatch.StartNew();
            var n = Device.Events.Count;
            try
            {
                App.Do("back");
                // Back on the login screen closes every activity, leaving no top activity.
                App.Until(() => Device.Top == null);
                App.Until(() => App.Kills > kills, 35000);
                // The process ends between 29 and 35 seconds after the back press, not at once.
                Assert.InRange(clock.ElapsedMilliseconds, 29000, 35000);
            }
            finally
            {
                // Runs even when the checks fail, so later tests still have a running app.
                Device.Start(typeof(Login).Assembly);
            }
            App.Until(() => Device.Top == UI.actLoginActivity && UI.activeActivity == UI.actLoginActivity);
            Assert.Contains(Device.Events.Skip(n), e => e.EndsWith("Creating Activity:دسترسی"));
            // The new start fills the form from the saved preferences, password included because
            // saving was checked.
            Assert.Equal("ali", App.Text("txtUserName"));
            Assert.Equal("secret", App.Text("txtPassword"));
            Assert.Same(adapter, Hokm.roomListAdapter);
        }
    }
}
