/*
 * Each static method turns one client action into a single ClientCommand sent through
 * Network.SendCommand. Its arguments are encoded by the Network or ShareFunctions Write helpers
 * and passed after the command in the order listed. The class keeps no state of its own, but a few
 * methods touch shared client state: LeaveRoom resets Hokm flags and switches the login activity's
 * layout, and SendRoomFilter records the filter in Hokm. IamOnline is the only method that can
 * also reach a second channel, the voice server.
 */
using System;
using System.Linq;
using ShareNameSpace;
using System.Drawing;
using Android.Content;
using Android.App;

namespace HokmAndroid
{
    public class Commands
    {
        /// <summary>
        /// Sends the user name and then the password as two encoded strings, passed in that order.
        /// </summary>
        public static void Login(string UserName, string password)
        {
            Network.SendCommand(ShareNameSpace.ClientCommand.Login,
                                Network.WriteString(UserName)
                               ,Network.WriteString(password)
                                );
        }

        /// <summary>
        /// Sends the hardware serial as an encoded string, followed by the version as an encoded
        /// int.
        /// </summary>
        public static void SendClientInfo(string hardwareserial, int Version)
        {
            Network.SendCommand(ShareNameSpace.ClientCommand.ClientInfo,
                                Network.WriteString(hardwareserial),
                                Network.WriteInt(Version));
        }

        internal static void AskWatchUserRoom(string username)
        {
            Network.SendCommand(ShareNameSpace.ClientCommand.AskWatchUserRoom, Network.WriteString(username));
        }

        internal static void SendCustomCommand(string p)
        {
            Network.SendCommand(ShareNameSpace.ClientCommand.CustomCommand, Network.WriteString(p));
        }

        /// <summary>
        /// Tells the main server the client is alive, then forwards YouAreOnline to the voice
        /// server only when VoiceServer.Connected() reports a connection, so nothing is sent over a
        /// voice channel that is not up.
        /// </summary>
        public static void IamOnline()
        {
            Network.SendCommand(ShareNameSpace.ClientCommand.IAmOnline);
            if (VoiceServer.Connected())
            {
                VoiceServer.SendCommand(ShareNameSpace.VoiceServerCommand.YouAreOnline);
            }
        }

        public static void AnjameHarekat(string card)
        {
            Network.SendCommand(ShareNameSpace.ClientCommand.AnjameHarekat,Network.WriteString(card));
        }

        /// <summary>
        /// Sends LeaveRoom, then at once clears the local host and watching flags and shows the
        /// RoomList layout on the login activity, without waiting for any server reply. Code that
        /// reads Hokm.IAmHost sees false as soon as this returns.
        /// </summary>
        public static void LeaveRoom()
        {
            Network.SendCommand(ShareNameSpace.ClientCommand.LeaveRoom);
            Hokm.IAmHost = false;
            Hokm.IsWatching = false;
            UI.actLoginActivity.SetContentView(Resource.Layout.RoomList);
        }

        public static void AskProfile(string username)
        {
            Network.SendCommand(ShareNameSpace.ClientCommand.AskProfile,Network.WriteString(username));
        }

        public static void ReportInfraction(string username, string ModeratorUsername, string sharh)
        {
            Network.SendCommand(ShareNameSpace.ClientCommand.ReportInfraction,Network.WriteString(username),Network.WriteString(ModeratorUsername),Network.WriteString(sharh));
        }

        public static void AskOnlineUsers()
        {
            Network.SendCommand(ShareNameSpace.ClientCommand.AskOnlineUsers);
        }

        public static void AskRoomList()
        {
            Network.SendCommand(ShareNameSpace.ClientCommand.AskRoomList);
        }

        public static void JoinToRoom(int RoomCode)
        {
            Network.SendCommand(ShareNameSpace.ClientCommand.JoinRoom, Network.WriteInt(RoomCode));
        }

        /// <summary>
        /// ShareRoom.ToArray serializes the whole room as the payload, so every rule in the object
        /// is sent, not only the changed ones.
        /// </summary>
        internal static void EditRoomRules(ShareNameSpace.ShareRoom room)
        {
            Network.SendCommand(ShareNameSpace.ClientCommand.EditRoomRules, room.ToArray());
        }

        internal static void AskWatch(int p)
        {
            Network.SendCommand(ShareNameSpace.ClientCommand.AskWatch, ShareNameSpace.ShareFunctions.WriteInt(p));
        }

        internal static void ChangeReadyState()
        {
            Network.SendCommand(ClientCommand.ChangeReadyState);
        }

        internal static void AskFriendsList()
        {
            Network.SendCommand(ClientCommand.AskFriendsList);
        }

        /// <summary>
        /// Uses the same payload as EditRoomRules, the serialized ShareRoom, but sends it under the
        /// CreateRoom command.
        /// </summary>
        internal static void CreateRoom(ShareNameSpace.ShareRoom shareRoom)
        {
            Network.SendCommand(ClientCommand.CreateRoom, shareRoom.ToArray());
        }

        internal static void KickFromRoom(string username)
        {
            Network.SendCommand(ClientCommand.KickPlayerFromRoom,Network.WriteString(username));
        }

        internal static void RoomChat(string message)
        {
            Network.SendCommand(ClientCommand.SendMessageToRoom, Network.WriteString(message));
        }

        /// <summary>
        /// The enum value is cast to int and sent through WriteInt, so only its numeric value
        /// travels.
        /// </summary>
        internal static void SetHokm(ShareNameSpace.Hokm hokm)
        {
            Network.SendCommand(ClientCommand.SetHokm, Network.WriteInt((int)hokm));
        }

        internal static void JoinChatBox(string p)
        {
            Network.SendCommand(ClientCommand.JoinLabiChat, ShareNameSpace.ShareFunctions.WriteString(p));
        }

        internal static void LeaveChatBox()
        {
            Network.SendCommand(ClientCommand.LeaveLabiChat);
        }
        
        /// <summary>
        /// The colour goes as three single bytes R, G and B ahead of the text, and alpha is not
        /// sent. For example, Color.Red sends 255, 0, 0 and then the message string.
        /// </summary>
        internal static void SendMessageToLabi(string p, Color c)
        {
            Network.SendCommand(ClientCommand.SendMessageToLabi, Network.WriteByte(c.R), Network.WriteByte(c.G), Network.WriteByte(c.B), Network.WriteString(p));
        }

        internal static void ToRaftaneDast()
        {
            Network.SendCommand(ClientCommand.TuRaftaneDast);
        }

        internal static void AddFriend(string p)
        {
            Network.SendCommand(ClientCommand.AddFriend, ShareNameSpace.ShareFunctions.WriteString(p));
        }

        internal static void RemoveFriend(string p)
        {
            Network.SendCommand(ClientCommand.RemoveFriend, ShareNameSpace.ShareFunctions.WriteString(p));
        }

        internal static void ExitApplication()
        {
            
        }

        /// <summary>
        /// The room code goes first as an int, then the string p.
        /// </summary>
        internal static void DeclineJoin(int RoomCode,string p)
        {
            Network.SendCommand(ClientCommand.DeclineJoin, ShareNameSpace.ShareFunctions.WriteInt(RoomCode), ShareNameSpace.ShareFunctions.WriteString(p));
        }

        internal static void ChangeGroup(int p)
        {
            Network.SendCommand(ClientCommand.ChangeGroup, ShareNameSpace.ShareFunctions.WriteInt(p));
        }

        internal static void AskChatRoomList()
        {
            Network.SendCommand(ClientCommand.AskChatRoomList);
        }

        /// <summary>
        /// The moderator command is cast to a single byte and sent first. The user name, message
        /// and dalil strings follow, then Day, Hour, Min and Score as four ints in that order.
        /// </summary>
        internal static void SendModeratorCommand(ModeratorCommand moderatorCommand, string username, string message, string dalil, int Day, int Hour, int Min, int Score)
        {
            Network.SendCommand(ClientCommand.DoModeratorCommand, Network.WriteByte((byte)moderatorCommand), Network.WriteString(username), Network.WriteString(message), Network.WriteString(dalil), Network.WriteInt(Day), Network.WriteInt(Hour), Network.WriteInt(Min), Network.WriteInt(Score));
        }

        internal static void ReportBug(string p)
        {
            Network.SendCommand(ClientCommand.ReportBug,Network.WriteString(p));
        }

        internal static void JoinRandom()
        {
            Network.SendCommand(ClientCommand.JoinRandom);
        }

        /// <summary>
        /// The filter is stored in Hokm.RoomFilter before it is sent, so the local copy holds the
        /// last requested filter even before the server answers.
        /// </summary>
        internal static void SendRoomFilter(RoomFilter RF)
        {
            Hokm.RoomFilter = RF;
            Network.SendCommand(ClientCommand.RoomFilter, RF.ToArray());
        }

        internal static void SendOfflineMessage(string username, string message)
        {
            Network.SendCommand(ClientCommand.SetOfflieMessage, Network.WriteString(username), Network.WriteString(message));
        }

        internal static void ShowAllMyOfflineMessages()
        {
            Network.SendCommand(ClientCommand.ShowAllMyOfflineMessages);
        }

        internal static void AskFinishGame()
        {
            Network.SendCommand(ClientCommand.AskFinishGame);
        }

        internal static void AskPasNeshastan()
        {
            Network.SendCommand(ClientCommand.AskPasNeshastan);
        }

        internal static void ReportSlur()
        {
            Network.SendCommand(ClientCommand.ReportSlur);
        }

        /// <summary>
        /// Uses the same colour encoding as SendMessageToLabi, three bytes R, G and B, but the
        /// recipient user name comes before the message text.
        /// </summary>
        internal static void SendPersonalMessage(string UserName, string p, Color c)
        {
            Network.SendCommand(ClientCommand.PersonalMessage, Network.WriteByte(c.R), Network.WriteByte(c.G), Network.WriteByte(c.B), Network.WriteString(UserName), Network.WriteString(p));
        }

        internal static void CanUserEarnFreeLazemByWatchingRewardedAds()
        {
            Network.SendCommand(ClientCommand.CanUserEarnFreeLazemByWatchingRewardedAds);
        }

        internal static void AskBlackList()
        {
            Network.SendCommand(ClientCommand.AskBlackList);
        }

        internal static void AddToBlackList(string p)
        {
            Network.SendCommand(ClientCommand.AddUserToBlackList,Network.WriteString(p));
        }

        internal static void RemoveFromBlackList(string p)
        {
            Network.SendCommand(ClientCommand.RemoveUserFromBlackList, Network.WriteString(p));
        }

        /// <summary>
        /// The watch flag is appended as a raw one-byte array, 1 for true and 0 for false, after
        /// the user name and message strings.
        /// </summary>
        internal static void InviteToRoom(string username, string message,bool watch)
        {
            Network.SendCommand(ClientCommand.InviteToRoom,Network.WriteString(username), Network.WriteString(message),new byte[1] { watch ? (byte)1 : (byte)0});
        }

        internal static void ListeningVoiceStop()
        {
            Network.SendCommand(ClientCommand.ListeningVoiceStop);
        }

        internal static void ListeningVoiceStart()
        {
            Network.SendCommand(ClientCommand.ListeningVoiceStart);
        }

        /// <summary>
        /// Sends the average and then the loss count, as two ints.
        /// </summary>
        internal static void SendPingInformation(int avg, int lossCount)
        {
            Network.SendCommand(ClientCommand.Ping, Network.WriteInt(avg), Network.WriteInt(lossCount));
        }

        internal static void AskMyFriendsRoom()
        {
            Network.SendCommand(ClientCommand.AskMyFriendsRoom);
        }

        /// <summary>
        /// The question code goes as an int and the answer as one byte, 1 for true and 0 for false.
        /// </summary>
        internal static void AnswerQA(int code, bool p)
        {
            Network.SendCommand(ClientCommand.AnswerQA, Network.WriteInt(code),Network.WriteByte(p?(byte)1:(byte)0));
        }
    }
}
