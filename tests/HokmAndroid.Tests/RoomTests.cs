/*
 * Drives the Android client through the lobby, room creation, entering, watching, the waiting room
 * and room chat. Each fact feeds the app server lines through App.Send, performs taps, seeks and
 * menu choices through App.Do or App.Sends, and polls with App.Until until the screen reaches the
 * expected state. ListRoom and WaitingRoom build the room state the facts read back, and Tap waits
 * out Hokm.tmrChat before a request. The last fact round-trips ShareRoom and RoomFilter through
 * their byte form directly, without the UI.
 */
using System.IO;
using System.Linq;
using Android;
using Android.Widget;
using ShareNameSpace;
using Xunit;

namespace HokmAndroid.Tests
{
    public class RoomTests
    {
        // The lobby list holds just the server's current room under this name and code.
        static void ListRoom(string name, int code, params string[] rules)
        {
            // The list is emptied and confirmed empty first, so the later wait for one entry
            // cannot be met by a room left over from an earlier test.
            App.Send("ClearRoomList");
            App.Until(() => Hokm.roomListAdapter.Count == 0);
            // Name and code are set on the current room before RoomList publishes it; any rules
            // passed in are applied to that same room.
            App.Send("room Name " + name, "room Code " + code);
            App.Send(rules);
            App.Send("RoomList");
            // Waiting for exactly one entry is what lets callers address this room as row @0.
            App.Until(() => Hokm.roomListAdapter.Count == 1);
        }

        // The waiting room of the server's current room, with ali, sara and reza seated.
        internal static void WaitingRoom(string host)
        {
            App.Lobby();
            // UserStates 1,0,0,0 marks only the first seat ready, which job 9 reads back as green
            // for seat 0 and red for seat 1; LevelLimit 3 and Time 20 are also checked there.
            App.Send("room Name Hall", "room HostUserName " + host, "room UserNames ali,sara,reza,...", "room NickNames Ali,Sara,Reza,...",
                "room UserStates 1,0,0,0", "room LevelLimit 3", "room Time 20", "JoinToRoom");
            App.Until(() => App.Layout(Resource.Layout.RoomStartGame));
        }

        // Ready, seat and send are taken once a second (Hokm.tmrChat).
        static string Tap(string command, string view)
        {
            // Tapping while the timer is still running would risk the request not being taken, and
            // App.Sends would then wait for a line that never comes.
            App.Until(() => !Hokm.tmrChat.Enabled);
            return App.Sends(command, "tap " + view);
        }

        [Fact] // job 5: room list
        public void TheLobbyListsRoomsWithTheirRulesAndAsksForThem()
        {
            App.Lobby();
            ListRoom("Hall5", 50, "room HostUserName sara", "room LevelLimit 4", "room Time 20", "room DastCount 3", "room ReturnTime 90",
                "room EnableWatch 1", "room EnableWatchersChat 0", "room EnableChat 0", "room OnlyInvite 1", "room FriendsOnly 0");
            Assert.Equal("sara", App.Text("mtxtUsername@0"));
            // Each rule picks a row image: Time 20 gives stopwatch20, DastCount 3 gives deck3card,
            // ReturnTime 90 gives time90, EnableWatch 1 with EnableWatchersChat 0 gives
            // audience_enablewithoutmessage, EnableChat 0 gives disablechat, OnlyInvite 1 gives
            // inviteonly, and FriendsOnly 0 hides its image.
            Assert.EndsWith("4", App.Text("mtxtRoomLevel@0"));
            Assert.Contains("img=stopwatch20", App.Look("imgEnableTime@0"));
            Assert.Contains("img=deck3card", App.Look("imgDastCound@0"));
            Assert.Contains("img=time90", App.Look("imgReturnTime@0"));
            Assert.Contains("img=audience_enablewithoutmessage", App.Look("imgEnableWatch@0"));
            Assert.Contains("img=disablechat", App.Look("imgEnableChat@0"));
            Assert.Contains("img=inviteonly", App.Look("imgOnlyInvite@0"));
            Assert.EndsWith("gone", App.Look("imgFriendsOnly@0"));
            App.Send("ClearRoomList");
            App.Until(() => Hokm.roomListAdapter.Count == 0);

            // AllRooms and RoomsThatICanJoin both send RoomFilter, with AccessEnter 0 and 1.
            // MyFriendsRoom sends AskMyFriendsRoom instead. The trailing space stops a longer
            // value from matching.
            Assert.Contains("AccessEnter=0 ", App.Sends("RoomFilter", "tap btnRefreshRoomList", "choose " + (int)MenuItemId.AllRooms));
            App.Sends("AskMyFriendsRoom", "tap btnRefreshRoomList", "choose " + (int)MenuItemId.MyFriendsRoom);
            Assert.Contains("AccessEnter=1 ", App.Sends("RoomFilter", "tap btnRefreshRoomList", "choose " + (int)MenuItemId.RoomsThatICanJoin));

            var timer = Hokm.tmrRefreshRoomList;
            // The lobby asks for a fresh list every 60000 ms while the timer runs.
            Assert.True(timer.Enabled && timer.Interval == 60000);
            try
            {
                // Shortening the interval to 20 ms makes the next AskRoomList arrive quickly; the
                // finally block puts back 60000 so later tests are not flooded with refresh
                // requests.
                App.Sends("AskRoomList", () => timer.Interval = 20);
            }
            finally
            {
                timer.Interval = 60000;
            }
        }

        [Fact] // job 6: create a room
        public void TheRulesFormCreatesTheRoomAndEntersIt()
        {
            App.Lobby();
            App.Do("tap btnCreateRoom");
            App.Until(() => App.Shows("CreateRoomActivity"));
            // A new room is named after the player's nickname with level limit 0, and defaults to
            // 7 hands, 15 s turns, 120 s return, chat on and slur off.
            Assert.Equal(Hokm.NickName, App.Text("txtRoomName"));
            Assert.Equal("0", App.Text("lblLevelLimit"));
            Assert.True(App.Checked("rbtn7dast") && App.Checked("rbtn15s") && App.Checked("rbtn120s") && App.Checked("chkChat") && !App.Checked("chkSlur"));
            App.Do("type txtRoomName My hall", "seek skbrLevelLimit 5", "tap rbtn3dast", "tap rbtn30s", "tap rbtn90s", "tap chkSlur", "tap chkChat");
            Assert.Equal("5", App.Text("lblLevelLimit"));
            // Each radio group is exclusive, so choosing 3 hands, 30 s and 90 s clears the old
            // defaults.
            Assert.False(App.Checked("rbtn7dast") || App.Checked("rbtn5dast") || App.Checked("rbtn15s") || App.Checked("rbtn120s"));
            var line = App.Sends("CreateRoom", "tap btnOK");
            // Every rule must appear space-delimited in the CreateRoom line. The name is quoted
            // because it holds a space, and _EnableKot, never touched, keeps its value 1.
            foreach (var rule in new[] { "Name=\"My hall\"", "LevelLimit=5", "DastCount=3", "Time=30", "ReturnTime=90", "_EnableSlur=1", "_EnableChat=0", "_EnableKot=1" })
            {
                Assert.Contains(" " + rule + " ", line);
            }
            // Creating does not enter the room; the waiting room opens only on JoinToRoom.
            App.Send("JoinToRoom");
            App.Until(() => App.Layout(Resource.Layout.RoomStartGame));
            Assert.EndsWith("My hall", App.Text("lblStartGameRoomName"));
            Assert.EndsWith("5", App.Text("lblStartGameLevelLimit"));
        }

        [Fact] // job 7: enter a room
        public void TheEnterButtonJoinsTheRoomOrShowsWhyNot()
        {
            App.Lobby();
            ListRoom("Hall7", 70);
            // The enter button sends the listed room's code, 70 here.
            Assert.Equal("JoinRoom 70", App.Sends("JoinRoom", "tap btnEnter@0"));
            // The quoted reason of JoinFailed is shown as the dialog text and must be dismissed
            // before retrying.
            App.Send("JoinFailed \"the room is full\"");
            App.Until(() => App.DialogMessage == "the room is full");
            App.Do("ok");
            App.Sends("JoinRoom", "tap btnEnter@0");
            App.Send("JoinToRoom");
            App.Until(() => App.Layout(Resource.Layout.RoomStartGame));
            Assert.EndsWith("Hall7", App.Text("lblStartGameRoomName"));
        }

        [Fact] // job 8: watch a room
        public void TheWatchButtonOpensTheTableOrTheWaitingRoomAsWatcher()
        {
            App.Lobby();
            ListRoom("Hall8", 80, "room UserNames sara,reza,mina,omid", "room NickNames Sara,Reza,Mina,Omid");
            Assert.Equal("AskWatch 80", App.Sends("AskWatch", "tap btnWatch@0"));
            // JoinWatch 1 opens the game table and JoinWatch 0 the waiting room; both leave
            // Hokm.IsWatching set.
            App.Send("JoinWatch 1");
            App.Until(() => App.Layout(Resource.Layout.GameStarted));
            Assert.True(Hokm.IsWatching);
            // Seat labels read "username (nickname)".
            Assert.Equal("sara (Sara)", App.Text("lblUser0"));
            App.Lobby();
            ListRoom("Hall8", 81, "room HostUserName sara");
            App.Sends("AskWatch", "tap btnWatch@0");
            App.Send("JoinWatch 0");
            App.Until(() => App.Layout(Resource.Layout.RoomStartGame));
            Assert.True(Hokm.IsWatching);
            Assert.EndsWith("Hall8", App.Text("lblStartGameRoomName"));
            // A watcher gets the rules button disabled, as a non-host player does.
            Assert.Contains("disabled", App.Look("btnEditRoomRules"));
        }

        [Fact] // job 9: waiting room
        public void TheWaitingRoomShowsPlayersAndTakesTheirRequests()
        {
            WaitingRoom("sara");
            Assert.StartsWith("Ali | ", App.Text("btnUser0"));
            // The ready state from UserStates sets each seat's background: 1 green, 0 red.
            Assert.EndsWith("bg=" + Android.Graphics.Color.Green, App.Look("btnUser0"));
            Assert.EndsWith("bg=" + Android.Graphics.Color.Red, App.Look("btnUser1"));
            Assert.EndsWith("sara", App.Text("lblStartGameHostName"));
            Assert.EndsWith("3", App.Text("lblStartGameLevelLimit"));
            // Time 20 is shown in the waiting room as the true12 image.
            Assert.Contains("img=true12", App.Look("imgTime"));
            Assert.Contains("disabled", App.Look("btnEditRoomRules"));
            Tap("ChangeReadyState", "btnChangeReadyState");
            // Moving up sends group 1 and moving down group 0.
            Assert.Equal("ChangeGroup 1", Tap("ChangeGroup", "btnGoUp"));
            Assert.Equal("ChangeGroup 0", Tap("ChangeGroup", "btnGoDown"));

            App.Send("UAreHost");
            // Only after UAreHost may the host edit rules and use the seat menus.
            App.Until(() => Hokm.IAmHost && !App.Look("btnEditRoomRules").Contains("disabled"));
            App.Do("tap btnUser1", "choose " + (int)MenuItemId.KickFromRoom);
            // The kick goes out after the confirmation and names seat 1 by username, not nickname.
            Assert.Equal("KickPlayerFromRoom sara", App.Sends("KickPlayerFromRoom", "ok"));
            App.Do("hold btnUser2");
            // A long press opens the seat's menu with the username as its header.
            Assert.Equal("reza", Device.Menu.Header);
            App.Do("back");

            App.Do("tap btnEditRoomRules");
            App.Until(() => App.Shows("CreateRoomActivity"));
            // Editing reopens the creation form filled with the room's current level limit.
            Assert.Equal("3", App.Text("lblLevelLimit"));
            Assert.Contains(" LevelLimit=9 ", App.Sends("EditRoomRules", "seek skbrLevelLimit 9", "tap btnOK2"));

            App.Do("tap chkRoomFull");
            // The event count is taken first so only a notification raised after the room fills
            // can satisfy the wait.
            var events = Device.Events.Count;
            // With chkRoomFull ticked, a fourth name filling the room raises a notification tagged
            // 12:.
            App.Send("room UserNames ali,sara,reza,mina", "SendRoomUsersAndRules");
            App.Until(() => App.Event("notification 12:", events));
            App.Sends("LeaveRoom", "tap btnLeaveRoomStartGame");
            App.Until(() => App.Layout(Resource.Layout.RoomList));
        }

        [Fact] // job 10: room chat
        public void RoomChatSendsReceivesAndCountsUnreadMessages()
        {
            WaitingRoom("ali");
            App.Do("tap btnRoomChat", "type txtMessage salam");
            Assert.Equal("SendMessageToRoom salam", Tap("SendMessageToRoom", "btnSend"));
            // Sending clears the message box.
            Assert.Equal("", App.Text("txtMessage"));
            App.Send("MessageInRoom \"sara: hi\"");
            // An incoming line lands at row 0 and raises the count on the chat button; leaving the
            // chat resets it to (0).
            App.Until(() => App.Text("btnRoomChat").EndsWith("(1)"));
            Assert.Equal("sara: hi", App.Text("txtMessageboxrow@0"));
            App.Do("tap btnRoomChatBack");
            Assert.EndsWith("(0)", App.Text("btnRoomChat"));
            App.Send("MessageInRoom \"sara: ready?\"");
            App.Until(() => App.Text("btnRoomChat").EndsWith("(1)"));

            // The chat is emptied when the game starts, and its unread count with it.
            App.Send("StartGame", "MessageInRoom \"reza: go\"");
            // After StartGame, reza's message leaves the count at (1) rather than (2).
            App.Until(() => App.Layout(Resource.Layout.GameStarted) && App.Text("btnRoomChat").EndsWith("(1)"));
            App.Do("tap btnRoomChat", "type txtMessage bye");
            // The chat still sends from the game table.
            Tap("SendMessageToRoom", "btnSend");
        }

        [Fact] // ShareRoom and RoomFilter on the wire
        public void RoomsAndFiltersKeepTheirLayoutOnTheWire()
        {
            var room = new ShareRoom("Hall") { Code = 4321, HostUserName = "sara", LevelLimit = 9, DastCount = 3, Time = 20, ReturnTime = 90,
                UserNames = new[] { "ali", "sara", "reza", "mina" }, NickNames = new[] { "Ali", "Sara", "Reza", "Mina" },
                Scores = new[] { 1, 20, 300, 4000 }, UserStates = new byte[] { 1, 0, 1, 0 } };
            // Every public byte field starting with an underscore is flipped between 0 and 1 (1 -
            // b), so the round trip cannot pass on default flags alone.
            foreach (var f in typeof(ShareRoom).GetFields().Where(f => f.FieldType == typeof(byte) && f.Name.StartsWith("_")))
            {
                f.SetValue(room, (byte)(1 - (byte)f.GetValue(room)));
            }
            // The room is written with ToArray and read back with ReadRoom from the same bytes.
            var back = ShareRoom.ReadRoom(new MemoryStream(room.ToArray()));
            foreach (var f in typeof(ShareRoom).GetFields().Where(f => !f.IsStatic))
            {
                // xUnit compares the array fields element by element, so names, nicknames, scores
                // and states must all survive.
                Assert.Equal(f.GetValue(room), f.GetValue(back));
            }
            var filter = new RoomFilter { _AccessEnter = 1, _LevelLimite = 2, _Tamasha = 3, _BiNobat = 4, _Taghalob = 5, _BorZadanAdelane = 6,
                _NobatTime = 7, _TedadDast = 8, _EnableSaresNares = 9, _ContainMyFriend = 10 };
            // The wire form is nine bytes in declaration order: _ContainMyFriend is set to 10 yet
            // does not appear in it.
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 }, filter.ToArray());
        }
    }
}
