/*
 * Plays the card table through the app. Table brings the app from the lobby to a four-seat game
 * with the user seated first. Each test then feeds server lines and reads widgets through
 * App.Look, which reports a view's id, type, visibility and image. Card codes are a suit letter
 * and a two-digit number, such as D01 or K13, and show as lower-case drawables without the leading
 * zero. The last three tests call Login, Hokm.TurnNesbi and ShareFunctions directly with no app
 * flow. The TurnNesbi test restores Hokm.MyTurn afterwards.
 */
using System;
using System.IO;
using System.Linq;
using Android;
using Android.Views;
using Android.Widget;
using ShareNameSpace;
using Xunit;

namespace HokmAndroid.Tests
{
    public class GameTests
    {
        // The card table, seated first of four; what StartGame asks first is returned (an avatar).
        static string Table()
        {
            App.Lobby();
            // ali is listed first and so sits at seat 0 (lblUser0 below). Return time 90 is what
            // the return timer test sees as the bar's maximum.
            App.Send("room UserNames ali,golnar,kaveh,shirin", "room NickNames Ali,Golnar,Kaveh,Shirin",
                "room EnablSaresNares 0", "room ReturnTime 90", "JoinToRoom");
            App.Until(() => App.Layout(Resource.Layout.RoomStartGame));
            // StartGame comes from the server, and the first AskAvatarUrl the app sends after it
            // is what Table returns.
            var asked = App.Sends("AskAvatarUrl", () => App.Send("StartGame"));
            App.Until(() => App.Layout(Resource.Layout.GameStarted));
            return asked;
        }

        static ProgressBar Bar()
        {
            return (ProgressBar)Device.Find("prgReturnTimer");
        }

        [Fact] // job 13: choose hokm
        public void TheHakemChoosesTheHokmOrDelGoesAfter30Seconds()
        {
            Table();
            // The Sares-Nares rule is switched on and the room rules resent before the five cards
            // arrive, so the picker shows that row.
            App.Send("room EnablSaresNares 1", "SendRoomUsersAndRules", "Cards5 D01K02P03S04D13");
            App.Until(() => App.Shows("SelectHokmActivity"));
            Assert.Equal("imgHandCard1 ImageView img=d1|imgHandCard2 ImageView img=k2|imgHandCard3 ImageView img=p3|imgHandCard4 ImageView img=s4|imgHandCard5 ImageView img=d13",
                string.Join("|", Enumerable.Range(1, 5).Select(i => App.Look("imgHandCard" + i))));
            Assert.Equal("llSaresNare LinearLayout", App.Look("llSaresNare"));
            // Tapping btnSares sends the number of Hokm.Sares.
            Assert.Equal("SetHokm " + (int)ShareNameSpace.Hokm.Sares, App.Sends("SetHokm", "tap btnSares"));
            App.Until(() => !App.Shows("SelectHokmActivity"));

            App.Send("room EnablSaresNares 0", "SendRoomUsersAndRules", "Cards5 K01K02K03K04K05");
            App.Until(() => App.Shows("SelectHokmActivity"));
            Assert.Equal("llSaresNare LinearLayout invisible", App.Look("llSaresNare"));
            // With no tap, the app picks Del by itself. The 35 s wait leaves room past the 30 s in
            // the test's name.
            Assert.Equal("SetHokm " + (int)ShareNameSpace.Hokm.Del, App.Server.WaitFor("SetHokm", 35000));
            App.Until(() => !App.Shows("SelectHokmActivity"));
            // No second SetHokm follows within a second, so the timed pick is sent once.
            Assert.Null(App.Server.WaitFor("SetHokm", 1000));
        }

        [Fact] // job 14: play a hand
        public void AHandIsDealtPlayedScoredAndTheAvatarsShow()
        {
            // golnar, the second user at seat 1, is the first whose avatar is asked for.
            Assert.Equal("AskAvatarUrl golnar", Table());
            Assert.Equal("ali (Ali)", App.Text("lblUser0"));
            var avatar = Path.GetTempFileName();
            // Five known bytes let the loaded image be checked as bitmap(5 bytes) once read from
            // the file address.
            File.WriteAllBytes(avatar, new byte[] { 1, 2, 3, 4, 5 });
            // Three cards are dealt: pcrCard1 to pcrCard3 take D01, K05 and S12 in order, and
            // pcrCard4 is gone.
            App.Send("AvatarUrl golnar " + new Uri(avatar).AbsoluteUri, "Hakem kaveh", "Hokm K", "YourCards D01K05S12");
            App.Until(() => App.Look("imgUser1") == "imgUser1 ImageView img=bitmap(5 bytes)" && App.Look("pcrCard3").EndsWith("s12"));
            File.Delete(avatar);
            Assert.Equal("imgPlay2 ImageView", App.Look("imgPlay2"));
            Assert.Equal("imgPlay0 ImageView invisible", App.Look("imgPlay0"));
            Assert.Equal("imgHokm ImageView img=K", App.Look("imgHokm"));
            Assert.Equal("pcrCard2 ImageView img=k5", App.Look("pcrCard2"));
            Assert.Equal("pcrCard4 ImageView gone", App.Look("pcrCard4"));

            // Tapping a hand card sends it by its server code, K05, not by its drawable name.
            Assert.Equal("AnjameHarekat K05", App.Sends("AnjameHarekat", "tap pcrCard2"));
            // All four seats play one card each, so seeing seat 3's card means the trick is
            // complete.
            App.Send("AnjameHarekat 0 K05", "AnjameHarekat 1 K09", "AnjameHarekat 2 K01", "AnjameHarekat 3 K13");
            App.Until(() => App.Look("imgCard3") == "imgCard3 ImageView img=k13");
            // After a full trick, reading from the server is off. Only RoomScores turns it back on
            // and hides the played cards.
            Assert.False(Network.EnableRead);
            Assert.Equal("imgCard0 ImageView img=k5|imgCard1 ImageView img=k9|imgCard2 ImageView img=k1",
                string.Join("|", Enumerable.Range(0, 3).Select(i => App.Look("imgCard" + i))));
            Assert.EndsWith("img=k5 gone", App.Look("pcrCard2"));

            App.Send("RoomScores 7 1 7 0 0");
            // RoomScores 7 1 7 0 0 shows as 1/7 for our side and 0/7 for the other.
            App.Until(() => App.Text("lblRoomScores") == "امتیاز ما: 1/7 امتیاز حریف: 0/7");
            Assert.True(Network.EnableRead);
            Assert.EndsWith("img=k5 invisible", App.Look("imgCard0"));

            // Worked example: with Hokm.Score at 40, the first dialog shows 50 and, after
            // ProcessScores 5, the second shows 55, so each call adds to a running total.
            var score = Hokm.Score + 10;
            App.Send("ProcessScoresWithString 10 \"well played\"");
            App.Until(() => App.Layout(Resource.Layout.RoomStartGame) && App.DialogMessage != null);
            Assert.StartsWith("امتیاز شما: " + score + Environment.NewLine, App.DialogMessage);
            Assert.EndsWith(Environment.NewLine + "well played", App.DialogMessage);
            App.Do("ok");
            App.Send("ProcessScores 5");
            App.Until(() => App.DialogMessage != null);
            Assert.StartsWith("امتیاز شما: " + (score + 5) + Environment.NewLine, App.DialogMessage);
            App.Do("ok");

            // An avatar address nobody asked for is a reading error: the link ends, the app goes on.
            App.Send("AvatarUrl nobody http://links.example/a.png");
            // The app ends on the Login layout, with a dialog whose last line is URL.
            App.Until(() => App.Layout(Resource.Layout.Login) && App.DialogMessage != null);
            Assert.EndsWith(Environment.NewLine + "URL", App.DialogMessage);
            App.Do("ok");
        }

        [Fact] // job 15: table menu and leaving
        public void TheTableMenuSendsItsRequestsAndBackLeavesAfterAsking()
        {
            Table();
            // Each of these menu items sends its own enum name as the command.
            foreach (var item in new[] { MenuItemId.TuRaftaneDast, MenuItemId.ReportSlur, MenuItemId.AskPasNeshastan, MenuItemId.AskFinishGame })
            {
                Assert.Equal(item.ToString(), App.Sends(item.ToString(), "menu", "choose " + (int)item));
            }
            // Back first asks, warning of 20 negative points. Cancel keeps the table, while ok
            // (below) sends LeaveRoom and shows the room list.
            App.Do("back");
            Assert.Contains("20 امتیاز منفی", App.DialogMessage);
            App.Do("cancel");
            Assert.True(App.Layout(Resource.Layout.GameStarted));
            App.Sends("LeaveRoom", "back", "ok");
            Assert.True(App.Layout(Resource.Layout.RoomList));
        }

        [Fact] // job 16: return timer
        public void TheReturnTimerCountsAndGoingHomeShowsTheCountdown()
        {
            Table();
            App.Send("StartReturnTimer");
            // With return time 90, the bar's maximum is 90 and the wait is for its progress to
            // reach 89.
            App.Until(() => Bar().Visibility == ViewStates.Visible && Bar().Max == 90 && Bar().Progress == 89);
            App.Send("StopReturnTimer");
            App.Until(() => Bar().Visibility == ViewStates.Invisible);
            Assert.False(Hokm.tmrReturnTimer.Enabled);
            // A 2-second return time is sent and applied, so the bar must hide and the timer stop
            // within 6 s.
            App.Send("room ReturnTime 2", "SendRoomUsersAndRules", "StartReturnTimer");
            App.Until(() => Bar().Max == 2);
            App.Until(() => Bar().Visibility == ViewStates.Invisible && !Hokm.tmrReturnTimer.Enabled, 6000);

            var before = Device.Events.Count;
            // Going home must raise notification 100 with the countdown text.
            App.Do("home");
            try
            {
                App.Until(() => App.Event("notification 100: انتظار برای بازگشت به بازی: مهلت بازگشت به بازی 59 [59/60]", before));
            }
            finally
            {
                // Return runs in finally, so a failed wait still brings the app back for the tests
                // after this one.
                App.Do("return");
            }
            var returned = Device.Events.Count;
            // Returning cancels the notification, and no further notification 100 comes in the
            // next 1.5 s.
            Assert.True(App.Event("notification 100 cancelled", before));
            Assert.False(Device.WaitUntil(() => App.Event("notification 100", returned), 1500));
        }

        [Fact] // rule: Login.GetResourceIdByResourceName
        public void CardAndHokmNamesGiveTheirDrawables()
        {
            // A suit letter and a two-digit number map to the drawable without the leading zero,
            // so D01 gives d1.
            Assert.Equal(Resource.Drawable.d1, Login.GetResourceIdByResourceName("D01"));
            Assert.Equal(Resource.Drawable.d13, Login.GetResourceIdByResourceName("D13"));
            Assert.Equal(Resource.Drawable.k7, Login.GetResourceIdByResourceName("K07"));
            Assert.Equal(Resource.Drawable.p10, Login.GetResourceIdByResourceName("P10"));
            Assert.Equal(Resource.Drawable.s12, Login.GetResourceIdByResourceName("S12"));
            // A single letter gives the suit's drawable, and the H names give the three hokm
            // choice images.
            Assert.Equal(Resource.Drawable.P, Login.GetResourceIdByResourceName("P"));
            Assert.Equal(Resource.Drawable.SCard, Login.GetResourceIdByResourceName("HSares"));
            Assert.Equal(Resource.Drawable.NCard, Login.GetResourceIdByResourceName("HNares"));
            Assert.Equal(Resource.Drawable.TakCard, Login.GetResourceIdByResourceName("HTakNares"));
            // An unknown suit letter, X, gives the card back, bcard.
            Assert.Equal(Resource.Drawable.bcard, Login.GetResourceIdByResourceName("X05"));
        }

        [Fact] // rule: Hokm.TurnNesbi, a seat relative to mine
        public void TurnNesbiCountsSeatsFromMine()
        {
            var mine = Hokm.MyTurn;
            try
            {
                // With MyTurn 2, seat 0 comes out as 2 and the user's own seat 2 as 0: seats count
                // on from the user's own, round four.
                Hokm.MyTurn = 2;
                Assert.Equal(new[] { 2, 3, 0, 1 }, Enumerable.Range(0, 4).Select(Hokm.TurnNesbi));
                Hokm.MyTurn = 0;
                Assert.Equal(new[] { 0, 1, 2, 3 }, Enumerable.Range(0, 4).Select(Hokm.TurnNesbi));
            }
            finally
            {
                Hokm.MyTurn = mine;
            }
        }

        [Fact] // rule: the score alert's level arithmetic (ProcessScores)
        public void TheScoreToTheNextLevelIsPositiveAndExact()
        {
            // Levels step up at scores 1, 21 and 61.
            Assert.Equal(new[] { 0, 1, 1, 2, 2, 3 }, new[] { 0, 1, 20, 21, 60, 61 }.Select(ShareFunctions.GetLevelByScore));
            for (var score = 0; score < 3000; score++)
            {
                var level = ShareFunctions.GetLevelByScore(score);
                // GetScoreForTheLevel(level + 1) must be the lowest score of the next level. At
                // score 5 (level 1) it must be 21, since 21 is level 2 and 20 is level 1, so next
                // is 16 and always at least 1.
                var next = ShareFunctions.GetScoreForTheLevel(level + 1) - score;
                Assert.Equal(level + 1, ShareFunctions.GetLevelByScore(score + next));
                Assert.Equal(level, ShareFunctions.GetLevelByScore(score + next - 1));
            }
        }
    }
}
