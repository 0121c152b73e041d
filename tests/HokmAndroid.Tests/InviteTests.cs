/*
 * Covers sending and answering room invitations. Invite sends an InviteToRoom line from the server
 * and waits for the answer screen. The line carries the inviter twice (sara, Sara), the room name,
 * a message, a room code and a watch flag. DeclineSetting flips the decline-at-once checkbox and
 * types its message, so a second call turns it back. The answer test checks the line sent for
 * accepting, for declining with and without a message, for a watch invitation and for the
 * automatic decline, then restores the setting.
 */
using Android;
using Xunit;

namespace HokmAndroid.Tests
{
    public class InviteTests
    {
        static void Invite(int code, int watch)
        {
            App.Until(() => App.Shows("Login"));
            App.Send("InviteToRoom sara Sara Hall \"come and play\" " + code + " " + watch);
            App.Until(() => App.Shows("AnswerInviteActivity"));
        }

        static void DeclineSetting(string message)
        {
            App.Until(() => App.Shows("Login"));
            App.Do("menu", "choose " + (int)MenuItemId.Setting);
            App.Until(() => App.Shows("SettingActivity"));
            // chkDeclineJoin is tapped, not set, so each call flips it. The finally block below
            // relies on this to turn it back off.
            App.Do("tap chkDeclineJoin", "type txtDeclineJoinMSG " + message, "back");
            App.Until(() => App.Shows("Login"));
        }

        [Fact] // job 11: invite
        public void TheInviteScreenInvitesAPickedFriendToWatch()
        {
            RoomTests.WaitingRoom("ali");
            App.Send("ClearFriendsList");
            // The friends list is emptied and seen empty before one friend is sent, so row 0 is
            // sara.
            App.Until(() => Hokm.FriendsList.Count == 0);
            App.Send("FriendsList sara 1");
            App.Until(() => Hokm.FriendsList.Count == 1);
            App.Do("tap btnInviteToRoom");
            App.Until(() => App.Shows("InviteToRoomActivity"));
            App.Do("tap btnFriendList");
            App.Until(() => App.Shows("FriendListActivity"));
            App.Do("item lstFriendList 0");
            // Picking a friend fills txtUserName with that friend's username.
            App.Until(() => App.Shows("InviteToRoomActivity") && App.Text("txtUserName") == "sara");
            // The message goes in txtVoiceServerAddress, and checking chkPrivateMessage gives the
            // trailing 1 in the line sent.
            App.Do("type txtVoiceServerAddress come and watch", "tap chkPrivateMessage");
            Assert.Equal("InviteToRoom sara \"come and watch\" 1", App.Sends("InviteToRoom", "tap btnInviteToRoom"));
            App.Until(() => App.Shows("Login"));
        }

        [Fact] // job 12: answer an invitation
        public void AnInvitationIsAcceptedDeclinedOrDeclinedAtOnce()
        {
            App.Lobby();
            Invite(120, 0);
            Assert.Equal("sara", App.Text("mtxtInivterName"));
            Assert.Equal("Hall", App.Text("mtxtRoomName"));
            Assert.Equal("come and play", App.Text("txtMessage"));
            // Accepting joins by the invitation's room code.
            Assert.Equal("JoinRoom 120", App.Sends("JoinRoom", "tap btnAccept"));
            Invite(121, 0);
            Assert.Equal("DeclineJoin 121 busy", App.Sends("DeclineJoin", "type txtDiscardMessage busy", "tap btnDiscard"));
            Invite(122, 0);
            // Back declines with an empty message, sent as a pair of quotes.
            Assert.Equal("DeclineJoin 122 \"\"", App.Sends("DeclineJoin", "back"));

            // Watch flag 1 changes the title and accept label and disables the decline message.
            // Accepting then only shows that watching rooms is not possible in this version.
            Invite(123, 1);
            Assert.Equal("دعوت به تماشا", Device.Run(() => Device.Top.Title));
            Assert.Equal("پذیرش تماشا", App.Text("btnAccept"));
            Assert.Contains("disabled", App.Look("txtDiscardMessage"));
            App.Do("tap btnAccept");
            App.Until(() => App.DialogMessage == "در این نسخه امکان تماشای اتاق ها وجود ندارد");
            // Discarding the watch invitation sends no DeclineJoin, as the check for 123 below
            // shows.
            App.Do("ok", "tap btnDiscard");

            var saved = SettingActivity.stDeclineMessage;
            DeclineSetting("not now");
            try
            {
                var events = Device.Events.Count;
                // With the setting on, the invitation is declined at once with the saved message
                // and a toast is shown, and the answer screen never opens.
                Assert.Equal("DeclineJoin 124 \"not now\"", App.Sends("DeclineJoin", () => App.Send("InviteToRoom sara Sara Hall hi 124 0")));
                App.Until(() => App.Event("toast:", events));
                Assert.DoesNotContain(App.Server.Received, l => l.StartsWith("DeclineJoin 123"));
                Assert.False(App.Shows("AnswerInviteActivity"));
            }
            finally
            {
                DeclineSetting(saved);
            }
        }
    }
}
