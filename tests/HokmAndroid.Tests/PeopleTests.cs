/*
 * Tests of the people screens: friends, black list, online users, profiles and reports, plus a
 * network round trip of ShareClient. OnlineUsers and UserMenu are shared with the moderator tests;
 * OnlineUsers leaves a list holding exactly one row at index 0. The last test sends two clients
 * through a loopback TCP pair and reads them back one after another.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Android;
using Android.Widget;
using ShareNameSpace;
using Xunit;

namespace HokmAndroid.Tests
{
    public class PeopleTests
    {
        /// <summary>The online users screen, its list holding sara only.</summary>
        internal static void OnlineUsers()
        {
            App.Lobby();
            App.Do("menu", "choose لیست اعضای آنلاین");
            App.Until(() => App.Shows("OnlineUsersActivity"));
            App.Send("ClearOnlineUsersList");
            // Waiting for an empty row 0 after clearing keeps a stale row from satisfying the next
            // wait.
            App.Until(() => App.Text("txtUsername1@0") == null);
            App.Send("OnlineUsersList sara Sara 250 5 \"Room 1\"");
            App.Until(() => App.Text("txtUsername1@0") == "sara");
        }

        /// <summary>Opens the user menu of the online users row n and chooses item.</summary>
        internal static void UserMenu(int n, string item)
        {
            // The row's btnInfraction button opens that row's user menu.
            App.Do("tap btnInfraction@" + n, "choose " + item);
        }

        [Fact] // job 22: friends
        public void FriendsListAddsRemovesRefreshesAndPicks()
        {
            App.Lobby();
            App.Do("menu", "choose لیست دوستان");
            App.Until(() => App.Shows("FriendListActivity"));
            App.Send("ClearFriendsList");
            App.Until(() => App.Text("text1@0") == null);
            App.Send("FriendsList sara 1", "FriendsList reza 0");
            // Waits on the last row added, then checks the first; friends are labelled online or
            // offline.
            App.Until(() => App.Text("text1@1") == "reza (آفلاین)");
            Assert.Equal("sara (آنلاین)", App.Text("text1@0"));
            App.Do("tap btnSearchDataBase");
            Assert.Equal("نام کاربری را وارد کنید", App.DialogMessage);
            App.Do("ok");
            Assert.Equal("AddFriend mina", App.Sends("AddFriend", "type txtFriendName mina", "tap btnSearchDataBase"));
            // The name field is cleared after the add is sent.
            Assert.Equal("", App.Text("txtFriendName"));
            App.Sends("AskFriendsList", "tap btnRefresh");
            // Tapping a row asks to remove that friend, and OK sends RemoveFriend.
            App.Do("item lstFriendList 1");
            Assert.Contains("reza", App.DialogMessage);
            Assert.Equal("RemoveFriend reza", App.Sends("RemoveFriend", "ok"));

            App.Do("back");
            App.Send("JoinToRoom");
            App.Until(() => App.Layout(Resource.Layout.RoomStartGame) && App.Shows("Login"));
            App.Do("tap btnInviteToRoom");
            App.Until(() => App.Shows("InviteToRoomActivity"));
            App.Do("tap btnFriendList");
            App.Until(() => App.Shows("FriendListActivity"));
            Assert.Contains(" gone", App.Look("lblRelease"));
            // Opened from the invite screen, the same list picks the friend into the invite form
            // instead of asking to remove.
            App.Do("item lstFriendList 1");
            App.Until(() => App.Shows("InviteToRoomActivity") && App.Text("txtUserName") == "reza");
        }

        [Fact] // job 23: black list
        public void BlackListAddsFromTheUserMenuAndRemovesFromTheList()
        {
            OnlineUsers();
            Assert.Equal("AddUserToBlackList sara", App.Sends("AddUserToBlackList", () => UserMenu(0, "چشم پوشی")));
            App.Do("back");
            App.Send("ClearBlackList");
            // Clearing first and waiting for zero makes the following count of 2 exact.
            App.Until(() => Hokm.BlackList.Count == 0);
            App.Send("BlackList sara", "BlackList reza");
            App.Until(() => App.Shows("Login") && Hokm.BlackList.Count == 2);
            var mark = Device.Events.Count;
            App.Do("menu", "choose لیست چشم پوشی");
            App.Until(() => App.Shows("PickFromListActivity") && App.Text("text1@1") == "reza");
            Assert.Equal("sara", App.Text("text1@0"));
            // Opening the black list also shows a toast.
            Assert.True(App.Event("toast: ", mark));
            // Tapping a row removes that user and returns to the lobby.
            Assert.Equal("RemoveUserFromBlackList reza", App.Sends("RemoveUserFromBlackList", "item list 1"));
            App.Until(() => App.Shows("Login"));
        }

        [Fact] // job 24: online users
        public void OnlineUsersRefreshAfterTheAdSearchAndRowMenu()
        {
            OnlineUsers();
            var mark = Device.Events.Count;
            App.Do("tap btnRefresh");
            // Refresh first shows an ad dialog, and only its OK sends AskOnlineUsers.
            Assert.Equal("تبلیغ", Device.Run(() => Device.Dialog?.Title));
            App.Sends("AskOnlineUsers", "ok");
            var ad = Device.Events.Skip(mark).Where(e => e.StartsWith("ad: rewarded ") || e.StartsWith("ad: reward ")).ToList();
            // The rewarded ad opens, earns and closes in that order.
            Assert.Equal(new[] { "ad: rewarded opened", "ad: reward earned", "ad: rewarded closed" }, ad.Take(3));
            App.Send("ClearOnlineUsersList", "OnlineUsersList sara Sara 250 5 \"Room 1\"", "OnlineUsersList mina Mina 1200 2 \"\"");
            App.Until(() => App.Text("txtUsername1@1") == "mina");
            // An empty room name shows as empty text.
            Assert.Equal(new[] { "Mina", "1200", ShareFunctions.GetGroupNameByGroupNumber(2, Language.FA), "" },
                new[] { "txtNickName1@1", "txtScore1@1", "txtGroup1@1", "txtRoom1@1" }.Select(App.Text));
            // The refresh button's text ends with the user count, here 2.
            Assert.EndsWith(": 2)", App.Text("btnRefresh"));

            // Searching in capitals still finds the matching row, so the match ignores case.
            App.Do("type txtSearch MIN");
            Assert.Contains("scrolled to row 1", App.Look("listView1"));
            App.Do("type txtSearch nobody");
            Assert.Null(App.Crash);

            App.Do("tap btnInfraction@1");
            var items = Device.Run(() => Device.Menu.Items.Select(i => i.Title).ToList());
            // At group 5 the row menu has 8 items and no moderator tools.
            Assert.Equal(8, items.Count);
            Assert.DoesNotContain("ابزار مدیریت", items);
            Assert.Equal("AskProfile mina", App.Sends("AskProfile", "choose مشاهده پروفایل"));
            Assert.Equal("AddFriend mina", App.Sends("AddFriend", () => UserMenu(1, "افزودن به لیست دوستان")));
            Assert.Equal("AskWatchUserRoom mina", App.Sends("AskWatchUserRoom", () => UserMenu(1, "تماشای اتاقش")));
            UserMenu(1, "ارسال پیام آفلاین");
            App.Until(() => App.Shows("SendOfflineMessageActivity") && App.Text("txtUsername") == "mina");
            App.Do("back");
            App.Until(() => App.Shows("OnlineUsersActivity"));
            UserMenu(1, "دعوت به اتاق");
            App.Until(() => App.Shows("InviteToRoomActivity") && App.Text("txtUserName") == "mina");
            App.Do("back");
            App.Until(() => App.Shows("OnlineUsersActivity"));
            UserMenu(1, "گفتگوی خصوصی");
            // Private chat from the row menu ends in a VIP dialog at group 5.
            App.Until(() => Device.Dialog?.Title == "VIP");
        }

        [Fact] // job 25: profiles
        public void ProfilesShowInTheBrowserScreen()
        {
            App.Lobby();
            Assert.Equal("AskProfile ali", App.Sends("AskProfile", "menu", "choose پروفایل من"));
            App.Send("ProfileInformation \"<b>علی</b> #1, 100%\"");
            App.Until(() => App.Shows("ProfileActivity"));
            // The profile text reaches the browser screen as data unchanged, with its quotes,
            // comma and percent sign.
            Assert.Contains("data=\"<b>علی</b> #1, 100%\"", App.Look("txtProfile"));
            App.Do("back");
            App.Until(() => App.Shows("Login"));
            App.Send("OpenUrlInHokmBrowser http://links.example/league");
            App.Until(() => App.Shows("ProfileActivity"));
            Assert.Contains("url=http://links.example/league", App.Look("txtProfile"));
        }

        [Fact] // job 26: report a user
        public void ReportNeedsAUserName()
        {
            OnlineUsers();
            UserMenu(0, "گزارش کاربر");
            App.Until(() => App.Shows("InfractionReportActivity") && App.Text("txtUserName") == "sara");
            // Emptying the prefilled name shows the missing-name alert.
            App.Do("type txtUserName ", "tap btnReportInfraction");
            Assert.Equal("نام کاربری متخلف را وارد کنید", App.DialogMessage);
            App.Do("ok", "type txtUserName sara", "type txtReason cheat", "type txtDescription bad words");
            // The description is quoted because it has a space.
            Assert.Equal("ReportInfraction sara cheat \"bad words\"", App.Sends("ReportInfraction", "tap btnReportInfraction"));
            App.Until(() => App.Shows("OnlineUsersActivity"));
        }

        [Fact] // rule: a client read back as OnlineUsersList reads it, field for field, one after another
        public void ShareClientRoundTripsOverTheNetwork()
        {
            // Port 0 lets the system pick a free port, read back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                using (var sender = new TcpClient("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port))
                using (var receiver = listener.AcceptTcpClient())
                {
                    // Non-ASCII names, a symbol, a six-digit score and an empty room; the second
                    // client keeps the default Code and has an empty nickname.
                    var a = new ShareClient { Code = 7, UserName = "مینا", NickName = "Mina ☺", Score = 999999, GroupNumber = 0, RoomName = "" };
                    var b = new ShareClient { UserName = "sara", NickName = "", Score = 0, GroupNumber = 5, RoomName = "اتاق یک" };
                    // Both clients go out in one write, so each ReadClient must take exactly one
                    // client's bytes or the second read would start in the wrong place.
                    var bytes = a.ToArray().Concat(b.ToArray()).ToArray();
                    sender.GetStream().Write(bytes, 0, bytes.Length);
                    var s = receiver.GetStream();
                    foreach (var c in new[] { a, b })
                    {
                        var r = ShareClient.ReadClient(s);
                        Assert.Equal(new object[] { c.Code, c.UserName, c.NickName, c.Score, c.GroupNumber, c.RoomName },
                            new object[] { r.Code, r.UserName, r.NickName, r.Score, r.GroupNumber, r.RoomName });
                    }
                }
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
