// Stands in for the game server (TCP 4205): an operator's console with no game logic. It prints what
// the client sends, decoded as Commands.cs writes it, and sends what the operator types, encoded as
// Network.RecieveFunction reads it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using ShareNameSpace;

namespace Servers
{
    /// <summary>
    /// Decodes each client command by looking up its value letters in ClientValues and reading
    /// those values in order, and answers IAmOnline with the same command byte at once. Every room
    /// a client sends replaces the stored room. That stored room is what the operator's "room"
    /// command shows or edits field by field through reflection, and it is what any server command
    /// with an r value sends. Operator commands are checked against ServerValues for the number of
    /// tokens: a client entry takes five tokens, and offline messages take all the tokens that
    /// remain. The values are then encoded after the command byte and sent as one buffer.
    /// </summary>
    public class GameServer : Server
    {
        // Value types: s string, i int, b byte, r room, f room filter, c client, o offline messages.
        static readonly Dictionary<string, string> ClientValues = Table(
            "Login:ss ClientInfo:si AskWatchUserRoom:s CustomCommand:s AnjameHarekat:s AskProfile:s " +
            "ReportInfraction:sss JoinRoom:i EditRoomRules:r AskWatch:i CreateRoom:r KickPlayerFromRoom:s " +
            "SendMessageToRoom:s SetHokm:i JoinLabiChat:s SendMessageToLabi:bbbs AddFriend:s RemoveFriend:s " +
            "DeclineJoin:is ChangeGroup:i DoModeratorCommand:bsssiiii ReportBug:s RoomFilter:f " +
            "SetOfflieMessage:ss PersonalMessage:bbbss AddUserToBlackList:s RemoveUserFromBlackList:s " +
            "InviteToRoom:ssb Ping:ii AnswerQA:ib AskAvatarUrl:s");

        static readonly Dictionary<string, string> ServerValues = Table(
            "NewVersionAvailableAndCantContinue:ss NewVersionAvailable:ss LoginFailed:s JoinToRoom:r " +
            "AnjameHarekat:is AddUserToChatBox:iss RemoveUserFromChatBox:i MessageFromServer:s RoomList:r " +
            "MessageInChatBox:bbbs SendRoomUsersAndRules:r OnlineUsersList:c Emotion:ii OfflineMessages:o " +
            "OpenUrl:s InviteToRoom:ssssib ProfileInformation:s UserCanEarnFreeLazemByWatchingRewardedAds:b " +
            "ClientInto:ssssiiiissiisssi FriendsList:sb Cards5:s RoomScores:iiiii YourCards:s Hakem:s " +
            "ProcessScores:i ProcessScoresWithString:is MessageInRoom:s ClearChatBoxUsers:s ChatBoxList:si " +
            "Hokm:s ShowTahDast:sss JoinFailed:s Log:s MicTextInBox:s RunFile:ss JoinWatch:br ShowBallon:sss " +
            "DLFile:s InfractionReport:sss PersonalMessage:bbbss BlackList:s OpenUrlInHokmBrowser:s " +
            "AvatarUrl:ss ShowToast:si YouAreNotVIPWithString:s YouAreNotVIPWithStringAndWhere:ss QA:ssssi");

        static readonly FieldInfo[] RoomFields = typeof(ShareRoom).GetFields(BindingFlags.Public | BindingFlags.Instance);

        ShareRoom room = new ShareRoom("Room 1");

        public GameServer() : base(4205, "")
        {
        }

        protected override bool IsCommand(string name)
        {
            return Enum.GetNames(typeof(ClientCommand)).Contains(name);
        }

        protected override string Decode(int command, NetworkStream s)
        {
            var name = ((ClientCommand)command).ToString();
            if (!IsCommand(name))
            {
                return "unknown " + command;
            }
            string types;
            ClientValues.TryGetValue(name, out types);
            var line = name;
            foreach (var t in types ?? "")
            {
                switch (t)
                {
                    case 's':
                        line += " " + Quote(ShareFunctions.ReadString(s));
                        break;
                    case 'i':
                        line += " " + ShareFunctions.ReadInt(s);
                        break;
                    case 'b':
                        line += " " + ReadByte(s);
                        break;
                    case 'r':
                        room = ShareRoom.ReadRoom(s);
                        line += " " + Describe(room);
                        break;
                    case 'f':
                        var f = RoomFilter.ReadFilter(s);
                        line += string.Concat(typeof(RoomFilter).GetProperties().Select(p => " " + p.Name + "=" + p.GetValue(f)));
                        break;
                }
            }
            if (name == "IAmOnline")
            {
                Send(new[] { (byte)ServerCommand.IAmOnline });
            }
            return line;
        }

        protected override void Run(List<string> t)
        {
            if (t[0] == "room")
            {
                Print("room " + (t.Count > 1 ? SetRoomField(t[1], t[2]) : Describe(room)));
                return;
            }
            ServerCommand command;
            if (!Enum.TryParse(t[0], true, out command) || !Enum.IsDefined(typeof(ServerCommand), command) || char.IsDigit(t[0][0]))
            {
                throw new ArgumentException("unknown command " + t[0] + " (a ServerCommand name, room, wait, sleep, close or voice)");
            }
            string types;
            ServerValues.TryGetValue(command.ToString(), out types);
            types = types ?? "";
            var needed = types.Sum(c => c == 'r' ? 0 : c == 'c' ? 5 : 1);
            if (t.Count - 1 != needed && !(types.EndsWith("o") && t.Count >= needed))
            {
                throw new ArgumentException(command + " takes " + Usage(types));
            }
            if (command == ServerCommand.ClientInto && Int(t[11]) != 5)
            {
                throw new ArgumentException("ClientInto: the group (11th value) must be 5, a plain member (VIP is a purchase check)");
            }
            var data = new MemoryStream();
            data.WriteByte((byte)command);
            var k = 1;
            foreach (var c in types)
            {
                byte[] v;
                switch (c)
                {
                    case 's':
                        v = ShareFunctions.WriteString(t[k++]);
                        break;
                    case 'i':
                        v = ShareFunctions.WriteInt(Int(t[k++]));
                        break;
                    case 'b':
                        v = new[] { byte.Parse(t[k++]) };
                        break;
                    case 'r':
                        v = room.ToArray();
                        break;
                    case 'c':
                        v = new ShareClient { UserName = t[k], NickName = t[k + 1], Score = Int(t[k + 2]), GroupNumber = Int(t[k + 3]), RoomName = t[k + 4] }.ToArray();
                        k += 5;
                        break;
                    default:
                        v = ShareFunctions.WriteObject(t.Skip(k).Select(OfflineMessage).ToArray());
                        break;
                }
                data.Write(v, 0, v.Length);
            }
            Send(data.ToArray());
            Print("> " + string.Join(" ", t.Select(Quote)));
        }

        static string[] OfflineMessage(string value)
        {
            try
            {
                int first = value.IndexOf('|'), last = value.LastIndexOf('|');
                var m = new[] { value.Substring(0, first), value.Substring(first + 1, last - first - 1), value.Substring(last + 1) };
                HokmDateTime.ToDateTime(m[2]);
                return m;
            }
            catch (Exception)
            {
                throw new FormatException("an offline message is from|text|y-m-d-h-m-s: " + value);
            }
        }

        string SetRoomField(string name, string value)
        {
            var f = RoomFields.FirstOrDefault(x => string.Equals(x.Name.TrimStart('_'), name.TrimStart('_'), StringComparison.OrdinalIgnoreCase));
            if (f == null)
            {
                throw new ArgumentException("ShareRoom has no field " + name);
            }
            if (!f.FieldType.IsArray)
            {
                f.SetValue(room, Parse(value, f.FieldType));
                return Field(f, room);
            }
            var old = (Array)f.GetValue(room);
            var parts = value.Split(',');
            if (parts.Length != old.Length)
            {
                throw new ArgumentException(f.Name + " takes " + old.Length + " values, comma separated");
            }
            var a = Array.CreateInstance(f.FieldType.GetElementType(), parts.Length);
            for (var i = 0; i < parts.Length; i++)
            {
                a.SetValue(Parse(parts[i], a.GetType().GetElementType()), i);
            }
            f.SetValue(room, a);
            return Field(f, room);
        }

        static object Parse(string value, Type type)
        {
            if (type == typeof(int))
            {
                return Int(value);
            }
            return type == typeof(byte) ? (object)byte.Parse(value) : value;
        }

        // ShareFunctions.WriteInt carries 0 to 999999 (three base-100 digits).
        static int Int(string value)
        {
            var i = int.Parse(value);
            if (i < 0 || i > 999999)
            {
                throw new ArgumentException("an int value is 0 to 999999: " + value);
            }
            return i;
        }

        static string Describe(ShareRoom r)
        {
            return string.Join(" ", RoomFields.Select(f => Field(f, r)));
        }

        static string Field(FieldInfo f, ShareRoom r)
        {
            var v = f.GetValue(r);
            var a = v as Array;
            return f.Name + "=" + Quote(a == null ? v.ToString() : string.Join(",", a.Cast<object>()));
        }

        static string Usage(string types)
        {
            var values = types.Select(c => c == 's' ? "string" : c == 'i' ? "int" : c == 'b' ? "byte" : c == 'c' ? "user nick score group room" : c == 'o' ? "from|text|y-m-d-h-m-s ..." : "").Where(x => x != "");
            return types.Length == 0 ? "no values" : string.Join(" ", values) + (types.Contains('r') ? " (sends the current room)" : "");
        }

        static Dictionary<string, string> Table(string s)
        {
            return s.Split(' ').Select(x => x.Split(':')).ToDictionary(x => x[0], x => x[1]);
        }
    }
}
