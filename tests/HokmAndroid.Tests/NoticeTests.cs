/*
 * Tests of VIP prompts, server notices and Hokm.IsVIP, run from the lobby. Each test takes the
 * event log length first and checks only what follows it, and the IsVIP test sets the group to 4
 * and back to 5 in finally.
 */
using System.Linq;
using Android;
using ShareNameSpace;
using Xunit;

namespace HokmAndroid.Tests
{
    public class NoticeTests
    {
        const string VipOnly = "استفاده از این امکان فقط برای اعضای ویژه میسر است";

        [Fact] // job 31: VIP prompts
        public void NotVipPromptsAskThenOpenThePurchasePage()
        {
            App.Lobby();
            // Purchase link with the account query and an empty where= that each prompt completes.
            var buy = "open link " + HokmLinks.GetLink(Links.BuyPincode) + "&username=ali&password=secret&where=";
            var n = Device.Events.Count;
            // The plain prompt fills in "unknown" for where, and OK opens the link.
            App.Send("YouAreNotVIP");
            App.Until(() => App.DialogMessage == VipOnly);
            App.Do("ok");
            App.Send("YouAreNotVIPWithString \"VIPs only\"");
            App.Until(() => App.DialogMessage == "VIPs only");
            // Cancelling opens nothing, so only two links are expected at the end.
            App.Do("cancel");
            App.Send("YouAreNotVIPWithStringAndWhere \"VIPs chat\" chatbox");
            App.Until(() => App.DialogMessage == "VIPs chat");
            App.Do("ok");
            Assert.Equal(new[] { buy + "unknown", buy + "chatbox" }, Device.Events.Skip(n).Where(e => e.StartsWith("open ")));
        }

        [Fact] // job 32: server notices
        public void ServerNoticesReachTheScreen()
        {
            App.Lobby();
            var n = Device.Events.Count;
            App.Send("MessageFromServer \"server restarts soon\"");
            App.Until(() => App.DialogMessage == "server restarts soon");
            App.Do("ok");
            App.Send("ShowToast hello 3000", "OpenUrl http://links.example/news", "ShowBallon News \"new league\" http://links.example/league", "Ding");
            // The Ding's vibration is the last effect, and commands run in order, so waiting for
            // it means the earlier three have run.
            App.Until(() => App.Event("vibrate 0,200", n));
            var events = Device.Events.Skip(n).ToList();
            Assert.Contains("toast: hello", events);
            Assert.Contains("open link http://links.example/news", events);
            // The balloon becomes notification 13 with title: text.
            Assert.Contains("notification 13: News: new league", events);
            Assert.Contains("sound ding", events);

            App.Send("QA \"Play again?\" Question Yes No 7");
            App.Until(() => App.DialogMessage == "Play again?");
            // OK answers 1 and cancel answers 0, each after the question's id.
            Assert.Equal("AnswerQA 7 1", App.Sends("AnswerQA", "ok"));
            App.Send("QA \"Rematch?\" Question Yes No 8");
            App.Until(() => App.DialogMessage == "Rematch?");
            Assert.Equal("AnswerQA 8 0", App.Sends("AnswerQA", "cancel"));

            App.Send("JoinToRoom");
            App.Until(() => App.Layout(Resource.Layout.RoomStartGame));
            App.Send("KickFromRoom");
            // Being kicked shows a notice and returns to the room list.
            App.Until(() => App.DialogMessage == "شما توسط میزبان از اتاق اخراج شدید" && App.Layout(Resource.Layout.RoomList));
            App.Do("ok");

            var kills = App.Kills;
            App.Send("CloseApplication");
            App.Until(() => App.Kills > kills);
        }

        [Fact] // Hokm.IsVIP: a VIP passes without the question, unless asked to show it anyway
        public void IsVipAsksOnlyWhenShownAnyway()
        {
            App.Lobby();
            Hokm.GroupNumber = 4;
            try
            {
                // At group 4 IsVIP returns true without a dialog.
                Assert.True(Device.Run(() => Hokm.IsVIP(null, "test")));
                Assert.Null(App.DialogMessage);
                // With the third argument true the notice is shown, yet the call still returns
                // true.
                Assert.True(Device.Run(() => Hokm.IsVIP(null, "test", true)));
                Assert.Equal(VipOnly, App.DialogMessage);
                App.Do("cancel");
            }
            finally
            {
                Hokm.GroupNumber = 5;
            }
        }
    }
}
