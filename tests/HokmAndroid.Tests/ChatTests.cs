/*
 * Drives the chat room, voice and colour features end to end. Each test sends server lines with
 * App.Send, acts on the screen with App.Do, and checks what the app sends back with App.Sends and
 * what it shows with App.Text, Screen and device events. OpenChatBox is the shared start: it takes
 * the app from the lobby into the Iran chat box. ChatReady is awaited before a chat message is
 * typed. The colour test changes the static SettingActivity.stmyColor and puts it back in a
 * finally block, so later tests do not inherit it.
 */
using System.Drawing;
using Android;
using Xunit;

namespace HokmAndroid.Tests
{
    public class ChatTests
    {
        // ChatBoxActivity's menu items: 1 connect voice, 2 disconnect voice, 3 users, 4 command, 5 command list.
        internal static void OpenChatBox()
        {
            App.Lobby();
            // The room list is emptied and seen empty first, so the count of 2 below can only be
            // met by the two rooms sent next.
            App.Send("ClearChatRoomList");
            App.Until(() => Hokm.ChatBoxList.Count == 0);
            App.Send("ChatBoxList Lobby 3", "ChatBoxList Iran 5");
            App.Until(() => Hokm.ChatBoxList.Count == 2);
            App.Do("menu", "choose " + (int)MenuItemId.ChatRoom);
            App.Until(() => App.Shows("PickFromListActivity"));
            // Row 1 is the second room sent, shown as its name with the count in brackets, and
            // choosing it asks to join that room by name.
            Assert.Equal("Iran (5)", App.Text("text1@1"));
            Assert.Equal("JoinLabiChat Iran", App.Sends("JoinLabiChat", "item list 1"));
            // The server's ClearChatBoxUsers for the joined room is what opens ChatBoxActivity
            // here. The first test later reopens the chat box the same way, without the menu.
            App.Send("ClearChatBoxUsers Iran");
            App.Until(() => App.Shows("ChatBoxActivity"));
        }

        /// <summary>
        /// True when the text appears anywhere in the Device.Screen dump. Callers put quotes and
        /// attributes such as color= into the text to pin down how a message is drawn, not only
        /// that it is there.
        /// </summary>
        internal static bool Screen(string text)
        {
            return Device.Screen().Contains(text);
        }

        /// <summary>
        /// Waits until Hokm.tmrChat is off. Every test that sends a chat message calls this first.
        /// </summary>
        internal static void ChatReady()
        {
            App.Until(() => !Hokm.tmrChat.Enabled);
        }

        [Fact] // job 17: chat rooms
        public void AChatRoomIsJoinedUsedAndLeft()
        {
            OpenChatBox();
            ChatReady();
            App.Do("type txtMessage hello");
            // The sent line ends with a space and the typed text, and the box is empty again once
            // sent.
            Assert.EndsWith(" hello", App.Sends("SendMessageToLabi", "tap btnSend"));
            Assert.Equal("", App.Text("txtMessage"));
            // Three zero colour bytes, then the text, quoted because it holds spaces. The screen
            // shows it with its quotes.
            App.Send("MessageInChatBox 0 0 0 \"sara: hi all\"");
            App.Until(() => Screen("\"sara: hi all\""));

            // Of users 7 and 8, only reza (id 8) stays once 7 is removed. The list shows his
            // nickname Reza, while the profile request below uses his username.
            App.Send("AddUserToChatBox 7 sara Sara", "AddUserToChatBox 8 reza Reza", "RemoveUserFromChatBox 7");
            App.Until(() => Hokm.ChatBoxUsers.Count == 1 && Hokm.ChatBoxUsers[0].UserName == "reza");
            App.Do("menu", "choose 3");
            App.Until(() => App.Shows("ChatBoxUsersListActivity"));
            Assert.Equal("Reza", App.Text("text1@0"));
            App.Do("item lstOnline 0");
            Assert.Equal("AskProfile reza", App.Sends("AskProfile", "choose " + (int)MenuItemId.ViewProfile));
            // Holding a row opens no menu, unlike tapping it.
            App.Do("hold lstOnline");
            Assert.Null(Device.Menu);
            App.Do("back");
            App.Until(() => App.Shows("ChatBoxActivity"));

            App.Send("ClearChatBox");
            App.Until(() => !Screen("sara: hi all"));
            // The event count is taken before leaving, so the audio release looked for below is
            // one that comes after LeaveLabiChat.
            var events = Device.Events.Count;
            Assert.Equal("LeaveLabiChat", App.Sends("LeaveLabiChat", "back"));
            App.Until(() => App.Shows("Login") && App.Event("audio track released", events));

            App.Send("ClearChatBoxUsers Iran");
            App.Until(() => App.Shows("ChatBoxActivity"));
            // A kick from the server also returns to Login, and after it the chat box opens and is
            // left as before.
            App.Send("KickFromChatRoom");
            App.Until(() => App.Shows("Login"));
            App.Send("ClearChatBoxUsers Iran");
            App.Until(() => App.Shows("ChatBoxActivity"));
            Assert.Equal("LeaveLabiChat", App.Sends("LeaveLabiChat", "back"));
        }

        [Fact] // job 18: voice
        public void VoiceConnectsPlaysAndDisconnects()
        {
            OpenChatBox();
            // Item 1 first shows a dialog naming the 64kbps rate, and only its ok goes on to
            // connect.
            App.Do("menu", "choose 1");
            Assert.Contains("64kbps", App.DialogMessage);
            App.Do("ok");
            App.Until(() => Screen("در حال اتصال به سرور صوتی ...") && Screen("ارتباط با سرور صوتی برقرار شد"));
            var events = Device.Events.Count;
            // The voice server sends one packet of 400 bytes, and the app must report playing
            // exactly that many.
            Assert.True(App.Voice.Execute("voice 400"));
            App.Until(() => App.Event("audio 400 bytes played", events));
            App.Send("MicTextInBox \"sara is talking\"");
            // Text from MicTextInBox is drawn underlined in #8c3278, unlike plain messages.
            App.Until(() => Screen("\"sara is talking\" color=#8c3278 underlined"));
            // The voice server ending the link is seen, and connecting again works.
            Assert.True(App.Voice.Execute("voice close"));
            App.Until(() => App.Text("txtMessageboxrow@3") == "!!!ارتباط با سرور صوتی قطع شد!!!" && !VoiceServer.Connected());
            App.Do("menu", "choose 1", "ok");
            App.Until(() => App.Text("txtMessageboxrow@5") == "ارتباط با سرور صوتی برقرار شد");
            App.Do("menu", "choose 2");
            // One line from the menu, one from the reading thread ending.
            App.Until(() => App.Text("txtMessageboxrow@7") == "!!!ارتباط با سرور صوتی قطع شد!!!");
            Assert.False(VoiceServer.Connected());
        }

        [Fact] // job 19: custom command
        public void ACustomCommandIsSentAndTheCommandListOpens()
        {
            OpenChatBox();
            App.Do("menu", "choose 4");
            App.Until(() => App.Shows("CustomCommandActivity"));
            App.Do("type txtComamnd /who sara");
            // The command goes as one argument, quoted because it holds a space.
            Assert.Equal("CustomCommand \"/who sara\"", App.Sends("CustomCommand", "tap btnSend"));
            App.Until(() => App.Shows("ChatBoxActivity"));
            var events = Device.Events.Count;
            App.Do("menu", "choose 5");
            // Item 5 sends no command and only opens a fixed address, seen as a device event.
            Assert.True(App.Event("open link http://links.example/counter.aspx?id=104", events));
        }

        [Fact] // rule: the chosen colour goes as R, G, B bytes, alpha dropped; incoming bytes colour the row
        public void ChatColoursTravelAsRgbBytes()
        {
            var old = SettingActivity.stmyColor;
            // Alpha 100 must be dropped: only 10, 20 and 30 travel in the line below.
            SettingActivity.stmyColor = Color.FromArgb(100, 10, 20, 30);
            try
            {
                OpenChatBox();
                ChatReady();
                Assert.Equal("SendMessageToLabi 10 20 30 hi", App.Sends("SendMessageToLabi", "type txtMessage hi", "tap btnSend"));
                // Incoming 200, 100 and 1 give #c86401, each byte as two hex digits (200 is c8,
                // 100 is 64, 1 is 01).
                App.Send("MessageInChatBox 200 100 1 yo");
                App.Until(() => Screen("\"yo\" color=#c86401"));

                App.Lobby();
                App.Send("PersonalMessage 1 2 3 nima hey");
                App.Until(() => Hokm.PersonalChatListAdapter.Contain("nima") != null);
                MessageTests.OpenPersonalChat("nima");
                // Personal messages use the same byte order, so 1 2 3 gives #010203.
                App.Until(() => Screen("\"hey\" color=#010203"));
                ChatReady();
                Assert.Equal("PersonalMessage 10 20 30 nima yes", App.Sends("PersonalMessage", "type txtChatText yes", "tap btnSendPersonalMessage"));
                // The user's own line is drawn in the user's colour, 10 20 30 as #0a141e.
                Assert.Contains(": yes\" color=#0a141e", Device.Screen());
            }
            finally
            {
                SettingActivity.stmyColor = old;
            }
        }
    }
}
