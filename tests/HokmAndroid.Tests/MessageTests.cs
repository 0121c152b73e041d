/*
 * Tests of private chat, offline messages and their Persian dates. Helpers open screens from the
 * lobby menu by numeric MenuItemId and find list rows by user name; the server side is simulated
 * with App.Send, and outgoing lines are checked through App.Sends. The private chat setting is a
 * toggle, so the test that turns it off turns it back on in finally by running the same helper
 * again.
 */
using System.Linq;
using Android;
using ShareNameSpace;
using Xunit;

namespace HokmAndroid.Tests
{
    public class MessageTests
    {
        static void ChatList()
        {
            // Menu items are chosen by their MenuItemId number, not by title.
            App.Do("menu", "choose " + (int)MenuItemId.PersonalChatList);
            App.Until(() => App.Shows("PersonalChatListActivity"));
        }

        internal static void OpenPersonalChat(string user)
        {
            ChatList();
            // The chat list is tapped as an item list at the row holding that user.
            App.Do("item about_credits " + RowOf(user));
            App.Until(() => App.Shows("PersonalChatActivity"));
        }

        /// <summary>
        /// Returns the index of the first row whose user name text equals user.
        /// </summary>
        static int RowOf(string user)
        {
            var i = 0;
            while (App.Text("tvUsername@" + i) != user)
            {
                i++;
            }
            return i;
        }

        static bool Notified(string text, int after)
        {
            // Matches notification events recorded after the given log length whose text ends with
            // text.
            return Device.Events.Skip(after).Any(e => e.StartsWith("notification ") && e.EndsWith(text));
        }

        /// <summary>
        /// Toggles the checkbox, so a second call undoes the first.
        /// </summary>
        static void DisablePrivateChat()
        {
            App.Do("menu", "choose " + (int)MenuItemId.Setting);
            App.Until(() => App.Shows("SettingActivity"));
            App.Do("tap chkDisablePV", "back");
            App.Until(() => App.Shows("Login"));
        }

        static void ShowAllMine()
        {
            App.Sends("ShowAllMyOfflineMessages", "menu", "choose " + (int)MenuItemId.ShowAllMyOfflineMessages);
            // Two offline messages, each as sender, text and a dash-separated date and time.
            App.Send("OfflineMessages \"sara|hello there|2024-5-6-7-8-9\" \"reza|hi|2024-3-20-0-0-0\"");
            App.Until(() => App.Shows("OfflineMessagesActivity"));
        }

        [Fact] // job 20: personal chat
        public void APersonalMessageIsListedReadAnsweredAndBuzzed()
        {
            App.Lobby();
            var events = Device.Events.Count;
            App.Send("PersonalMessage 0 0 0 sara \"hello ali\"");
            // A message arriving outside its chat raises a notification of the form sender: text.
            App.Until(() => Notified("پیام خصوصی از sara: hello ali", events));
            ChatList();
            var row = RowOf("sara");
            // The list shows one unread message for that sender.
            Assert.Equal("1", App.Text("tvUnread@" + row));
            events = Device.Events.Count;
            App.Do("item about_credits " + row);
            App.Until(() => App.Shows("PersonalChatActivity"));
            // Opening the chat cancels the notification whose id is the sender name's GetHashCode.
            Assert.True(App.Event("notification " + "sara".GetHashCode() + " cancelled", events));
            Assert.Equal("گفتگوی خصوصی با sara", Device.Top.Title);
            Assert.Equal("hello ali", App.Text("txtMessageboxrow@0"));

            App.Send("PersonalMessage 0 0 0 sara again");
            App.Until(() => App.Text("txtMessageboxrow@1") == "again");
            // While the chat is open a new message is shown but not notified.
            Assert.False(Notified("again", events));
            // ChatTests.ChatReady is called before each send.
            ChatTests.ChatReady();
            Assert.Equal("PersonalMessage 0 0 0 sara hi", App.Sends("PersonalMessage", "type txtChatText hi", "tap btnSendPersonalMessage"));
            // Own lines appear prefixed with the user's own nickname.
            Assert.Equal("Ali: hi", App.Text("txtMessageboxrow@2"));
            ChatTests.ChatReady();
            Assert.Equal("PersonalMessage 0 0 0 sara Buzz!!", App.Sends("PersonalMessage", "tap btnBuzz"));
            Assert.Equal("Ali: Buzz!!", App.Text("txtMessageboxrow@3"));

            App.Do("back");
            // Leaving the chat clears its unread count to 0.
            App.Until(() => App.Shows("PersonalChatListActivity") && App.Text("tvUnread@" + row) == "0");
            App.Do("tap btnCreateNewPersonalChat");
            // Starting a new private chat needs VIP, which group 5 lacks.
            Assert.Equal("برای ایجاد گفتگوی خصوصی باید عضو ویژه باشید", App.DialogMessage);
            App.Do("cancel");
        }

        [Fact] // rule: with private chat disabled an incoming message is answered at once and not listed
        public void DisabledPrivateChatAnswersByItself()
        {
            App.Lobby();
            DisablePrivateChat();
            try
            {
                var events = Device.Events.Count;
                // The automatic reply carries 255 as its first number, unlike the 0 of normal
                // messages.
                Assert.Equal("PersonalMessage 255 0 0 reza \"گفتگوی خصوصی خود را بسته است\"",
                    App.Sends("PersonalMessage", () => App.Send("PersonalMessage 0 0 0 reza hey")));
                // A blocked sender is neither listed nor notified.
                Assert.Null(Hokm.PersonalChatListAdapter.Contain("reza"));
                Assert.False(Notified("hey", events));
                // Another such client's automatic answer is not answered again.
                App.Send("PersonalMessage 255 0 0 reza \"گفتگوی خصوصی خود را بسته است\"");
                // WaitFor returns null when nothing arrives within 1.5 seconds, so no reply is
                // sent back.
                Assert.Null(App.Server.WaitFor("PersonalMessage", 1500));
            }
            finally
            {
                DisablePrivateChat();
            }
        }

        [Fact] // job 21: offline messages
        public void OfflineMessagesAreSentAndListedOnce()
        {
            App.Lobby();
            // Opening the send screen asks the server for the friends list.
            App.Sends("AskFriendsList", "menu", "choose " + (int)MenuItemId.SendOfflineMessage);
            App.Until(() => App.Shows("SendOfflineMessageActivity"));
            App.Send("ClearFriendsList", "FriendsList mina 1");
            App.Until(() => Hokm.FriendsList.Count == 1 && Hokm.FriendsList.GetItem(0).UserName == "mina");
            App.Do("tap btnSend");
            // The message is checked before the user name.
            Assert.Equal("پیام را وارد کنید", App.DialogMessage);
            App.Do("ok", "type txtMessage see you", "tap btnSend");
            Assert.Equal("نام کاربری را وارد کنید", App.DialogMessage);
            App.Do("ok", "tap btnPickFriend");
            App.Until(() => App.Shows("PickFromListActivity"));
            Assert.Equal("mina (آنلاین)", App.Text("text1@0"));
            App.Do("item list 0");
            App.Until(() => App.Shows("SendOfflineMessageActivity") && App.Text("txtUsername") == "mina");
            // The message is quoted because it has a space.
            Assert.Equal("SetOfflieMessage mina \"see you\"", App.Sends("SetOfflieMessage", "tap btnSend"));
            // Sending returns to the lobby, which the Login activity hosts.
            App.Until(() => App.Shows("Login"));

            ShowAllMine();
            App.Do("back");
            App.Until(() => App.Shows("Login"));
            // The list is opened a second time, and the null third row then shows the two messages
            // are not listed twice.
            ShowAllMine();
            // The date is shown in the Persian calendar without zero padding, as in
            // 1403/2/17-7:8:9.
            Assert.Equal("فرستنده: sara - تاریخ: 1403/2/17-7:8:9 - پیام: hello there", App.Text("mtxtOfflineMessageRow@0"));
            Assert.StartsWith("فرستنده: reza", App.Text("mtxtOfflineMessageRow@1"));
            Assert.Null(Device.Find("mtxtOfflineMessageRow@2"));

            App.Do("tap btnAnswer@1");
            App.Until(() => App.Shows("SendOfflineMessageActivity") && App.Text("txtUsername") == "reza");
            App.Do("back");
            App.Until(() => App.Shows("OfflineMessagesActivity"));
            App.Do("tap btnCreatePersonalChat@0");
            Assert.Equal("برای ایجاد گفتگوی خصوصی باید عضو ویژه باشید", App.DialogMessage);
            App.Do("cancel");
        }

        [Fact] // rule: offline message dates as the list shows them (Persian calendar, leap Esfand, Nowruz)
        public void OfflineDatesShowInThePersianCalendar()
        {
            string Shown(string d) => HokmDateTime.ToPersianDate(HokmDateTime.ToDateTime(d));
            // Year 1402 ends at Esfand 29, while leap year 1403 reaches Esfand 30, and each new
            // year starts at 1/1-0:0:0.
            Assert.Equal("1402/12/29-23:59:59", Shown("2024-3-19-23-59-59"));
            Assert.Equal("1403/1/1-0:0:0", Shown("2024-3-20-0-0-0"));
            Assert.Equal("1403/12/30-12:5:7", Shown("2025-3-20-12-5-7"));
            Assert.Equal("1404/1/1-0:0:0", Shown("2025-3-21-0-0-0"));
        }
    }
}
