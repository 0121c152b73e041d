// The app as the tests drive it: the device stand-in started once with the app, the stand-in servers
// in this process, and one logged-in connection shared by the tests that need it.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Android;
using Android.Widget;
using Servers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HokmAndroid.Tests
{
    static class App
    {
        public const string User = "ali";
        public static readonly GameServer Server = new GameServer { Output = TextWriter.Null };
        public static readonly Servers.VoiceServer Voice = new Servers.VoiceServer { Output = TextWriter.Null };
        public static readonly SoapServer Soap = new SoapServer { Output = TextWriter.Null };
        public static int Kills;
        public static Exception Crash;

        static App()
        {
            // The app must never dial the fixed fallback address: the hosts line and the listener come first.
            if (!File.ReadAllText("/etc/hosts").Contains("game.cardserver.example"))
            {
                throw new InvalidOperationException("the /etc/hosts line of DESIGN.md is missing");
            }
            Server.Start();
            Voice.Start();
            Soap.Start();
            Device.DataDir = Path.Combine(Path.GetTempPath(), "hokm-tests-" + Guid.NewGuid().ToString("N"));
            Device.Output = TextWriter.Null;
            Device.Killed = () => Kills++;
            Device.Crashed = e => Crash = e;
            Device.Start(typeof(Login).Assembly);
        }

        public static void Do(params string[] lines)
        {
            foreach (var line in lines)
            {
                Device.Command(line);
            }
        }

        public static void Send(params string[] lines)
        {
            foreach (var line in lines)
            {
                Assert.True(Server.Execute(line), line);
            }
        }

        public static void Until(Func<bool> cond, int timeoutMs = 15000)
        {
            Assert.True(Device.WaitUntil(cond, timeoutMs));
            Assert.Null(Crash);
        }

        /// <summary>What the client sends for the command once act has run (earlier ones are dropped).</summary>
        public static string Sends(string command, Action act)
        {
            while (Server.WaitFor(command, 0) != null)
            {
            }
            act();
            var line = Server.WaitFor(command, 15000);
            Assert.True(line != null, "no " + command);
            return line;
        }

        public static string Sends(string command, params string[] lines)
        {
            return Sends(command, () => Do(lines));
        }

        public static string Text(string view)
        {
            return Device.Run(() => (Device.Find(view) as TextView)?.Text);
        }

        /// <summary>The view's line on the device's screen: image, colour, state.</summary>
        public static string Look(string view)
        {
            return Device.Run(() => Device.Find(view).Describe());
        }

        public static bool Checked(string view)
        {
            return Device.Run(() => ((CompoundButton)Device.Find(view)).Checked);
        }

        public static bool Event(string prefix, int after = 0)
        {
            return Device.Events.Skip(after).Any(e => e.StartsWith(prefix));
        }

        public static string DialogMessage
        {
            get { return Device.Run(() => Device.Dialog?.Message); }
        }

        public static bool Shows(string activity)
        {
            return Device.Top?.GetType().Name == activity;
        }

        public static bool Layout(int layout)
        {
            return Hokm.CurrentLayout == layout;
        }

        /// <summary>Answers every open dialog and closes every screen above the login activity.</summary>
        public static void Home()
        {
            for (var i = 0; i < 20; i++)
            {
                Thread.Sleep(100);
                if (Device.Dialog != null)
                {
                    Do(Device.Dialog.Negative != null ? "cancel" : "ok");
                }
                else if (Device.Top != UI.actLoginActivity)
                {
                    Device.Run(() => Device.Top.Finish());
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>The lobby, logged in as ali: logs in when needed and leaves any room.</summary>
        public static void Lobby()
        {
            Home();
            if (!Network.Connected() || Layout(Resource.Layout.Login))
            {
                Until(() => Layout(Resource.Layout.Login));
                Do("type txtUserName " + User, "type txtPassword secret");
                Sends("Login", "tap btnLogin");
                Send("ClientInto ali Ali ali@example.com 09120000000 100 1 2 3 20 m 5 1 Tehran id fav 0", "LoginSuccessfull");
            }
            else if (!Layout(Resource.Layout.RoomList))
            {
                Device.Run(() => Commands.LeaveRoom());
            }
            Until(() => Layout(Resource.Layout.RoomList) && Device.Dialog == null);
        }
    }
}
