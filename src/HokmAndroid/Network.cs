/*
 * Maintains the client's single TCP connection to the game server, with one background thread for
 * sending and one for receiving. Callers queue outgoing commands through SendCommand into a shared
 * memory buffer, and SendFunction flushes that buffer about every 10 ms. RecieveFunction reads a
 * one-byte command code, then that command's payload. It turns the result into a task on
 * DoRecieveCommands.Qu and asks the UI thread to run it. Any send or receive failure goes through
 * DisconnectedFromServer and DoingDiconnect, which return the UI to the login screen, stop both
 * threads and close the socket. ConnectToServer must run before either thread can use
 * ServerStream.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using ShareNameSpace;
using System.Collections;

namespace HokmAndroid
{
    public class Network
    {
        #region inelize
#pragma warning disable CA2211
        /// <summary>
        /// The socket and its stream are shared by the connect thread, both worker threads and the
        /// UI-thread disconnect code, and ConnectToServer replaces them on every reconnect.
        /// </summary>
        public static TcpClient ServerSocket = null;
        public static NetworkStream ServerStream = null;

        /// <summary>
        /// Outgoing bytes wait here until SendFunction flushes them. The stream is rewound to
        /// position 0 after each flush instead of being truncated, so its Length can exceed the
        /// pending data.
        /// </summary>
        static MemoryStream DataPackage = new MemoryStream();
        /// <summary>
        /// Number of valid pending bytes at the start of DataPackage. SendFunction reads exactly
        /// this many and ignores whatever sits beyond it from earlier, longer batches.
        /// </summary>
        static int DataPackageCount = 0;


        /// <summary>
        /// Gates RecieveFunction: while false, the loop polls every 100 ms without touching the
        /// stream. DoingDiconnect clears it and ConnectToServer sets it again.
        /// </summary>
        public static bool EnableRead = true;
        /// <summary>
        /// Kept so that DoingDiconnect can Abort both worker threads of the current connection.
        /// </summary>
        public static Thread thrSend = null;
        public static Thread thrRCV = null;
        #endregion

        #region Connect To Server
        /// <summary>
        /// Returns false until a socket exists. After that it reports TcpClient.Connected, which
        /// reflects the state as of the socket's last I/O operation.
        /// </summary>
        public static bool Connected()
        {
            if (ServerSocket == null)
            {
                return false;
            }
            else
            {
                return ServerSocket.Connected;
            }
        }

        /// <summary>
        /// Shows a progress dialog, then connects on a new background thread so the UI thread never
        /// blocks on the TCP handshake or the ping run. When SeekDataPackage is true, any unsent
        /// queued data is dropped and the client info is queued first. A retry passes false, which
        /// keeps what is already queued, including that client info, so it is sent once the socket
        /// opens.
        /// </summary>
        public static void ConnectToServer(bool SeekDataPackage)
        {
            UI.ShowProgressDialog_message = "در حال اتصال به سرور";
            UI.ShowProgressDialog();

            if (SeekDataPackage)
            {
                // Rewinding and zeroing the count together discards pending bytes. The client info
                // queued next lands at offset 0 and becomes the first thing flushed on the new
                // connection.
                DataPackage.Seek(0, SeekOrigin.Begin);
                DataPackageCount = 0;
                Commands.SendClientInfo(Hokm.HardwareSerial, Hokm.Version);
            }

            new Thread(new ThreadStart(delegate ()
            {
                bool cnctd = false;
                EnableRead = true;

                // The loop body either sets cnctd or returns, so it runs once. The primary address
                // is tried first, then the fallback.
                while (!cnctd)
                {
                    try
                    {
                        // Any exception from the first attempt falls through to the fallback
                        // address on the same port.
                        ServerSocket = new TcpClient("game.cardserver.example", 4205);
                        cnctd = true;
                    }
                    catch
                    {
                        try
                        {
                            ServerSocket = new TcpClient("203.0.113.10", 4205);
                            cnctd = true;
                        }
                        catch
                        {
                            // Both attempts failed. The user is asked on the login activity's UI
                            // thread whether to retry, the retry calls ConnectToServer(false) so
                            // queued data survives, and this thread ends.
                            UI.DismissProgressDialog();
                            UI.actLoginActivity.RunOnUiThread(new Action(delegate ()
                            {
                                UI.Ask("عدم توانایی در اتصال به سرور" + Environment.NewLine + "تلاش دوباره؟", delegate ()
                                {
                                    ConnectToServer(false);
                                }, null);
                            }));
                            return;
                        }
                    }
                }

                // With a 25 000 ms receive timeout, a gap of 25 s without any byte from the server
                // makes a read fail. RecieveFunction then ends the connection.
                ServerSocket.ReceiveTimeout = 25000;
                ServerSocket.SendTimeout = 30000;
                ServerSocket.ReceiveBufferSize = 8192;
                ServerStream = ServerSocket.GetStream();

                thrSend = new Thread(new ThreadStart(SendFunction));
                thrRCV = new Thread(new ThreadStart(RecieveFunction));

                thrSend.Name = "SendThread";
                thrRCV.Name = "RCVThread";

                // The threads start only after ServerStream is assigned, because both use it right
                // away. Data queued before this point, such as the client info, goes out on
                // SendFunction's first pass.
                thrRCV.Start();
                thrSend.Start();


                // Starts with the host name, then switches to the address the socket actually
                // reached, so the ping measures whichever of the two servers answered.
                string Ping = "game.cardserver.example";
                try
                {
                    Ping = ((System.Net.IPEndPoint)ServerSocket.Client.RemoteEndPoint).Address.ToString();
                }
                catch
                {

                }

                // ps accumulates reply times in whole milliseconds and r counts replies, giving
                // the average latency and the loss count reported below.
                int ps = 0;
                int r = 0;
                // Runs the system ping with 20 probes and a 20 wait limit. WaitFor blocks only
                // this connect thread until every probe ends; the worker threads are already
                // running.
                Java.Lang.Process p = Java.Lang.Runtime.GetRuntime().Exec(new string[] { "ping", "-c 20", "-W 20", Ping });
                p.WaitFor();

                Java.IO.BufferedReader prd = new Java.IO.BufferedReader(new Java.IO.InputStreamReader(p.InputStream));
                string outx;
                while ((outx = prd.ReadLine()) != null)
                {
                    // Only reply lines containing both icmp_seq and time= are counted. Headers,
                    // summaries and timeout lines are skipped.
                    if (outx.ToLower().Contains("icmp_seq") && outx.Contains("time="))
                    {
                        // For a line ending "icmp_seq=3 ttl=55 time=37.4 ms", skipping "time="
                        // leaves "37.4 ms", cutting at the space gives "37.4", and truncating at
                        // the dot adds 37 to ps.
                        string s1 = outx.Substring(outx.IndexOf("time") + 5);
                        string s2 = s1.Substring(0, s1.IndexOf(" "));
                        if (s2.Contains("."))
                        {
                            s2 = s2.Substring(0, s2.IndexOf("."));
                        }
                        ps += System.Convert.ToInt32(s2);
                        r++;
                    }
                }
                p.Destroy();
                // Sends the integer average reply time and the count of unanswered probes. For
                // example, 18 replies totalling 720 ms give 40 and 2. With no replies at all, it
                // sends 0 and 20 instead of dividing by zero.
                Commands.SendPingInformation(r == 0 ? 0 : ps / r, 20 - r);

            })).Start();
        }

        #endregion

        #region Read & Write
        /// <summary>
        /// Thin wrappers over the shared encoders, so callers can build SendCommand arguments from
        /// this class alone.
        /// </summary>
        public static byte[] WriteString(string s)
        {
            return ShareFunctions.WriteString(s);
        }
        public static byte[] WriteInt(int i)
        {
            return ShareFunctions.WriteInt(i);
        }
        /// <summary>
        /// Wraps one byte in an array so it can be passed alongside WriteString and WriteInt
        /// results in SendCommand's params byte[][].
        /// </summary>
        public static byte[] WriteByte(byte a)
        {
            byte[] b = new byte[1];
            b[0] = a;
            return b;
        }

        /// <summary>
        /// Appends one command to the outgoing buffer without touching the socket; SendFunction
        /// transmits it later. The layout is the command code byte followed by each argument's
        /// bytes in order, with no separators or lengths added here, so framing depends entirely on
        /// the Write helpers. For example, SendCommand(cm, WriteByte(7)) adds 2 bytes and raises
        /// DataPackageCount by 2.
        /// </summary>
        public static void SendCommand(ClientCommand cm, params byte[][] bytes)
        {
            try
            {
                // Mut serializes writers with SendFunction's snapshot-and-reset step, so a command
                // cannot be split across two flushes or lost by a reset. Failures to wait or
                // release are swallowed.
                Mut.WaitOne();
            }
            catch { }

            DataPackage.WriteByte((byte)cm);
            DataPackageCount++;

            foreach (var i in bytes)
            {
                DataPackage.Write(i, 0, i.Length);
                DataPackageCount += i.Length;
            }
            
            try
            {
                Mut.ReleaseMutex();
            }
            catch { }
        }
        #endregion

        #region Threads
        /// <summary>
        /// Runs on the receive thread until a read fails. Each command's payload must be read field
        /// by field in exactly the order the server writes it. Reading one field too many or too
        /// few shifts every later command byte and misparses the rest of the stream.
        /// </summary>
        public static void RecieveFunction()
        {
            while (true)
            {
                try
                {
                    if (EnableRead)
                    {
                        // Blocks for up to ReceiveTimeout. A return of -1 means the server closed
                        // the stream, which is turned into a HokmException so the catch below
                        // disconnects.
                        int i = ServerStream.ReadByte();
                        if (i == -1)
                        {
                            throw new HokmException("پایان جریان داده");
                        }
                        ServerCommand SC = (ServerCommand)i;
                        ArrayList a = null;
                        switch (SC)
                        {
                            case ServerCommand.LoginSuccessfull:
                                // Commands without a payload enqueue a Task with no argument list.
                                // The handler runs later on the UI thread through PopAndDo, not on
                                // this thread.
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.LoginSuccessfull)));
                                break;

                            case ServerCommand.NewVersionAvailableAndCantContinue:
                                a = new ArrayList();
                                a.Add(ReadString());
                                a.Add(ReadString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.NewVersionAvailableAndCantContinue), a));
                                break;

                            case ServerCommand.NewVersionAvailable:
                                a = new ArrayList();
                                a.Add(ReadString());
                                a.Add(ReadString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.NewVersionAvailable), a));
                                break;

                            case ServerCommand.LoginFailed:
                                a = new ArrayList();
                                a.Add(ReadString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.LoginFailed), a));
                                break;

                            case ServerCommand.JoinToRoom:
                                a = new ArrayList();
                                // Room payloads are parsed straight from ServerStream by
                                // ShareRoom.ReadRoom, which consumes the whole room record before
                                // the next command byte is read.
                                a.Add(ShareRoom.ReadRoom(ServerStream));
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.JoinToRoom), a));
                                break;

                            case ServerCommand.KickFromRoom:
                                // These cases pass a, which is still null here because no payload
                                // is read for them.
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.KickFromRoom), a));
                                break;

                            case ServerCommand.CloseApplication:
                                // Runs immediately on the receive thread instead of being queued.
                                Hokm.ExitApplication();
                                break;

                            case ServerCommand.KickFromChatRoom:
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.KickFromChatRoom), a));
                                break;

                            case ServerCommand.UAreHost:
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.UAreHost), a));
                                break;

                            case ServerCommand.AnjameHarekat:
                                a = new ArrayList();
                                a.Add(ReadInt());
                                a.Add(ReadString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.AnjameHarekat), a));
                                break;

                            case ServerCommand.AddUserToChatBox:
                                a = new ArrayList();
                                a.Add(ReadInt());
                                a.Add(ReadString());
                                a.Add(ReadString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.AddUserToChatBox), a));
                                break;

                            case ServerCommand.RemoveUserFromChatBox:
                                a = new ArrayList();
                                a.Add(ReadInt());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.RemoveUserFromChatBox), a));
                                break;

                            case ServerCommand.MessageFromServer:
                                a = new ArrayList();
                                a.Add(ReadString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.MessageFromServer), a));
                                break;

                            case ServerCommand.RoomList:
                                a = new ArrayList();
                                a.Add(ShareRoom.ReadRoom(ServerStream));
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.RoomList), a));
                                break;

                            case ServerCommand.MessageInChatBox:
                                a = new ArrayList();
                                a.Add(ReadByte());
                                a.Add(ReadByte());
                                a.Add(ReadByte());
                                a.Add(ReadString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.MessageInChatBox), a));
                                break;

                            case ServerCommand.SendRoomUsersAndRules:
                                a = new ArrayList();
                                a.Add(ShareRoom.ReadRoom(ServerStream));
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.SendRommUsersAndRules), a));
                                break;

                            case ServerCommand.OnlineUsersList:
                                a = new ArrayList();
                                a.Add(ShareClient.ReadClient(ServerStream));
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.OnlineUsersList), a));
                                break;

                            case ServerCommand.Emotion:
                                // The two ints are read and discarded only to keep the stream
                                // aligned. Nothing is queued.
                                ReadInt();
                                ReadInt();
                                break;

                            case ServerCommand.OfflineMessages:
                                a = new ArrayList();
                                // ReadArray gives the raw length-prefixed bytes, and
                                // ShareFunctions.ArrayToObject turns them into the object passed
                                // to the OfflineMessage handler.
                                a.Add(ShareFunctions.ArrayToObject(ReadArray()));
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.OfflineMessage), a));
                                break;

                            case ServerCommand.OpenUrl:
                                a = new ArrayList();
                                a.Add(ReadString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.OpenUrl), a));
                                break;

                            case ServerCommand.InviteToRoom:
                                a = new ArrayList();
                                a.Add(ReadString());
                                a.Add(ReadString());
                                a.Add(ReadString());
                                a.Add(ReadString());
                                a.Add(ReadInt());
                                // The last field is read as a byte and stored as sbyte, so the
                                // handler receives a signed value: 255 arrives as -1 and 128 as
                                // -128.
                                a.Add((sbyte)ReadByte());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.InviteToRoom), a));
                                break;

                            case ServerCommand.ProfileInformation:
                                a = new ArrayList();
                                a.Add(ReadString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.ProfileInformation), a));
                                break;

                            case ServerCommand.UserCanEarnFreeLazemByWatchingRewardedAds:
                                a = new ArrayList();
                                a.Add(ReadByte());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.UserCanEarnFreeLazemByWatchingRewardedAds), a));
                                break;

                            // Sixteen fields in a fixed order: four strings, four ints, two
                            // strings, two ints, three strings and one int. The ClientInto handler
                            // reads them by position.
                            case ServerCommand.ClientInto:
                                a = new ArrayList();
                                a.Add(ReadString());
                                a.Add(ReadString());
                                a.Add(ReadString());
                                a.Add(ReadString());
                                a.Add(ReadInt());
                                a.Add(ReadInt());
                                a.Add(ReadInt());
                                a.Add(ReadInt());
                                a.Add(ReadString());
                                a.Add(ReadString());
                                a.Add(ReadInt());
                                a.Add(ReadInt());
                                a.Add(ReadString());
                                a.Add(ReadString());
                                a.Add(ReadString());
                                a.Add(ReadInt());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.ClientInto), a));
                                break;

                            case ServerCommand.ClearFriendsList:
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.ClearFriendsList)));
                                break;

                            case ServerCommand.ClearRoomList:
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.ClearRoomList)));
                                break;

                            case ServerCommand.ClearOnlineUsersList:
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.ClearOnlieUsersList)));
                                break;

                            case ServerCommand.FriendsList:
                                a = new ArrayList();
                                a.Add(ReadString());
                                a.Add(ReadByte());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.FriendsList), a));
                                break;

                            case ServerCommand.Cards5:
                                a = new ArrayList();
                                a.Add(ReadString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.Cards5), a));
                                break;

                            case ServerCommand.RoomScores:
                                a = new ArrayList();
                                a.Add(ReadInt());
                                a.Add(ReadInt());
                                a.Add(ReadInt());
                                a.Add(ReadInt());
                                a.Add(ReadInt());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.RoomScores), a));
                                break;

                            case ServerCommand.YourCards:
                                a = new ArrayList();
                                a.Add(ReadString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.YourCards), a));
                                break;

                            case ServerCommand.OpenForm1:
                                a = new ArrayList();
                                // Both form commands have no payload and share the OpenForm
                                // handler. Only the layout resource placed in the list differs.
                                a.Add(Resource.Layout.GameStarted);
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.OpenForm), a));
                                break;

                            case ServerCommand.OpenStartGameForm:
                                a = new ArrayList();
                                a.Add(Resource.Layout.RoomStartGame);
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.OpenForm), a));
                                break;

                            case ServerCommand.StartGame:
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.StartGame), a));
                                break;

                            case ServerCommand.Hakem:
                                a = new ArrayList();
                                a.Add(ReadString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.Hakem), a));
                                break;

                            case ServerCommand.ProcessScores://Score Field & Hokme Roonavesht
                                a = new ArrayList();
                                a.Add(ReadInt());
                                // The plain variant fills the second slot itself, so ProcessScores
                                // always gets a two-element list of an int then a string, as it
                                // does from ProcessScoresWithString.
                                a.Add("");
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.ProcessScores), a));
                                break;

                            case ServerCommand.ProcessScoresWithString://Score Field & Hokme Roonavesht
                                a = new ArrayList();
                                a.Add(ReadInt());
                                a.Add(ReadString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.ProcessScores), a));
                                break;

                            case ServerCommand.MessageInRoom:
                                a = new ArrayList();
                                a.Add(ReadString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.MessageInRoom), a));
                                break;

                            case ServerCommand.ClearChatBoxUsers:
                                a = new ArrayList();
                                a.Add(ReadString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.ClearChatBoxUsers), a));
                                break;

                            case ServerCommand.ChatBoxList:
                                a = new ArrayList();
                                a.Add(ReadString());
                                a.Add(ReadInt());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.ChatBoxList), a));
                                break;

                            case ServerCommand.Hokm:
                                a = new ArrayList();
                                a.Add(ReadString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.Hokmm), a));
                                break;

                            case ServerCommand.Ding:
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.Ding)));
                                break;

                            case ServerCommand.ShowTahDast:
                                a = new ArrayList();
                                a.Add(ReadString());
                                a.Add(ReadString());
                                a.Add(ReadString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.ShowTahDast), a));
                                break;

                            case ServerCommand.YouAreNotVIP:
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.YouAreNotVIP)));
                                break;

                            case ServerCommand.JoinFailed:
                                a = new ArrayList();
                                a.Add(ReadString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.JoinFailed), a));
                                break;

                            case ServerCommand.Log:
                                a = new ArrayList();
                                a.Add(ReadString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.Log), a));
                                break;

                            case ServerCommand.ClearChatRoomList:
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.ClearChatRoomList)));
                                break;

                            case ServerCommand.ClearChatBox:
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.ClearChatBoxText)));
                                break;

                            case ServerCommand.MicTextInBox:
                                a = new ArrayList();
                                a.Add(ReadString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.MicTextInBox), a));
                                break;

                            case ServerCommand.RunFile:
                                // Both strings are read and discarded to keep the stream aligned.
                                // Nothing is queued.
                                ReadString();
                                ReadString();
                                break;

                            case ServerCommand.JoinWatch:
                                a = new ArrayList();
                                a.Add(ReadByte());
                                a.Add(ShareRoom.ReadRoom(ServerStream));
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.JoinWatch), a));
                                break;

                            case ServerCommand.ShowBallon:
                                a = new ArrayList();
                                a.Add(ReadString());
                                a.Add(ReadString());
                                a.Add(ReadString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.ShowBallon), a));
                                break;

                            case ServerCommand.DLFile:
                                // The string is read and discarded. Nothing is queued.
                                ReadString();
                                break;

                            case ServerCommand.InfractionReport:
                                a = new ArrayList();
                                a.Add(ReadString());
                                a.Add(ReadString());
                                a.Add(ReadString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.InfractionReport), a));
                                break;

                            case ServerCommand.StartReturnTimer:
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.StartReturnTimer)));
                                break;

                            case ServerCommand.StopReturnTimer:
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.StopReturnTimer)));
                                break;

                            case ServerCommand.PersonalMessage:
                                a = new ArrayList();
                                a.Add(ReadByte());
                                a.Add(ReadByte());
                                a.Add(ReadByte());
                                a.Add(ReadString());
                                a.Add(ReadString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.PersonalMessage), a));
                                break;

                            case ServerCommand.ClearBlackList:
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.ClearBlackList)));
                                break;

                            case ServerCommand.BlackList:
                                a = new ArrayList();
                                a.Add(ReadString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.BlackList), a));
                                break;

                            case ServerCommand.OpenUrlInHokmBrowser:
                                a = new ArrayList();
                                a.Add(ReadString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.OpenUrlInHokmBrowser), a));
                                break;

                            case ServerCommand.AvatarUrl:
                                //*1*avataraddress*url
                                string userName = ReadString();
                                string url = ReadString();
                                // Handled on the receive thread: the pending DownloadAndSetAvatar
                                // registered under userName gets the URL directly. With no entry
                                // for that user, the HokmException thrown here ends the loop
                                // through the HokmException catch and disconnects.
                                if (DownloadAndSetAvatar.lst[userName] != null)
                                {
                                    ((DownloadAndSetAvatar)DownloadAndSetAvatar.lst[userName]).Answer(url);
                                }
                                else
                                {
                                    throw new HokmException("URL");
                                }
                                break;

                            case ServerCommand.ShowToast:
                                a = new ArrayList();
                                a.Add(ReadString());
                                a.Add(ReadInt());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.ShowToast), a));
                                break;

                            case ServerCommand.YouAreNotVIPWithString:
                                a = new ArrayList();
                                a.Add(ReadString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.YouAreNotVIPWithString), a));
                                break;

                            case ServerCommand.YouAreNotVIPWithStringAndWhere:
                                a = new ArrayList();
                                a.Add(ReadString());
                                a.Add(ReadString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.YouAreNotVIPWithStringAndWhere), a));
                                break;

                            case ServerCommand.QA:
                                a = new ArrayList();
                                a.Add(ReadString());
                                a.Add(ReadString());
                                a.Add(ReadString());
                                a.Add(ReadString());
                                a.Add(ReadInt());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.QA), a));
                                break;

                            case ServerCommand.IAmOnline:
                            // These codes carry nothing this client reads and are dropped. Any
                            // byte from the server, including these, still resets the receive
                            // timeout.
                            case ServerCommand.GoOnMice:
                            case ServerCommand.VoicePacket:
                                break;

                            case ServerCommand.KickFromGame:
                            case ServerCommand.GiveIt:
                            case ServerCommand.LostIt:
                            case ServerCommand.TakeIt:
                            case ServerCommand.Timer:
                            case ServerCommand.PleaseWait:
                            case ServerCommand.BirouKon:
                            case ServerCommand.MabCount:
                            case ServerCommand.ReadyStates:
                            case ServerCommand.MainTabligh:
                            case ServerCommand.Money:
                            case ServerCommand.NewGame:
                            case ServerCommand.Test:
                            case ServerCommand.ChatLevel:
                            case ServerCommand.FighterLevel:
                            case ServerCommand.GoOffMic:
                            case ServerCommand.TuRaftaneDast:
                            default:
                                // Every code listed here and every unknown code is shown through
                                // the MessageFromServer handler, with text that names the command.
                                a = new ArrayList();
                                a.Add("Default in switch:" + SC.ToString());
                                DoRecieveCommands.Qu.Enqueue(
                                new Task(new DoTask(DoRecieveCommands.MessageFromServer), a));
                                break;
                        }

                        // Posted once per command read, even for cases above that queue nothing,
                        // such as Emotion, RunFile, DLFile, AvatarUrl and the ignored codes.
                        UI.actLoginActivity.RunOnUiThread(new Action(DoRecieveCommands.PopAndDo));
                    }
                    else
                    {
                        Thread.Sleep(100);
                    }
                }
                catch (IOException)
                {
                    // The receive timeout and socket errors arrive as IOException. A failure
                    // inside ReadByte is wrapped in HokmException instead and takes the next
                    // branch with its own text. Either way this thread ends after starting the
                    // disconnect.
                    DisconnectedFromServer(new HokmException("عدم دریافت پاسخ از سرور"));
                    break;
                }
                catch (HokmException ex)
                {
                    DisconnectedFromServer(ex);
                    break;
                }


                // Runs after every handled command as well as after each idle poll.
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Holds the error text between DisconnectedFromServer and the parameterless DoingDiconnect
        /// it posts to the UI thread.
        /// </summary>
        static string DoingDiconnect_ex = "";
        /// <summary>
        /// Guards DataPackage and DataPackageCount between SendCommand callers and SendFunction.
        /// </summary>
        static Mutex Mut = new Mutex();
        /// <summary>
        /// Callable from either worker thread. SendFunction's write-failure path takes Mut before
        /// calling here, and the release below returns it. When the calling thread does not own
        /// Mut, ReleaseMutex throws and the empty catch absorbs it.
        /// </summary>
        public static void DisconnectedFromServer(HokmException ex)
        {
            try
            {
                Mut.ReleaseMutex();
            }
            catch { }

            // A null exception leaves the alert with only the fixed disconnect message.
            if (ex != null)
            {
                DoingDiconnect_ex = ex.ErrorText;
            }
            else
            {
                DoingDiconnect_ex = "";
            }
            UI.actLoginActivity.RunOnUiThread(new Action(DoingDiconnect));
        }

        /// <summary>
        /// Runs on the UI thread. It switches back to the Login layout, removes any progress dialog
        /// and shows the disconnect alert with DoingDiconnect_ex appended. It then clears
        /// EnableRead before aborting both threads and closing the socket, and the
        /// Thread.Sleep(300) blocks the UI thread for that long.
        /// </summary>
        public static void DoingDiconnect()
        {
            UI.actLoginActivity.SetContentView(Resource.Layout.Login);
            UI.DismissProgressDialog();
            UI.ShowAlertDialog("ارتباط با سرور قطع شد" +
                Environment.NewLine + DoingDiconnect_ex);
            EnableRead = false;
            Thread.Sleep(300);
            thrSend.Abort();
            thrRCV.Abort();
            ServerSocket.Close();
        }


        /// <summary>
        /// Polls every 10 ms for pending bytes. Under Mut it copies exactly DataPackageCount bytes
        /// out and resets the buffer, then writes the copy after releasing Mut. SendCommand callers
        /// therefore wait only for the copy, never for network I/O.
        /// </summary>
        private static void SendFunction()
        {
            try
            {
                while (true)
                {
                    if (DataPackageCount > 0)
                    {
                        try
                        {
                            Mut.WaitOne();
                        }
                        catch { }
                        byte[] dp = new byte[DataPackageCount];
                        DataPackage.Position = 0;
                        // For example, with 5 bytes pending, dp gets buffer bytes 0..4. Rewinding
                        // and zeroing means the next SendCommand overwrites from offset 0.
                        DataPackage.Read(dp, 0, DataPackageCount);

                        DataPackage.Position = 0;
                        DataPackageCount = 0;

                        try
                        {
                            Mut.ReleaseMutex();
                        }
                        catch { }

                        try
                        {
                            ServerStream.Write(dp, 0, dp.Length);
                            dp = null;
                        }
                        catch (IOException ex)
                        {
                            try
                            {
                                // On a write failure, Mut is taken and any newly queued bytes are
                                // dropped. DisconnectedFromServer then releases Mut and starts the
                                // disconnect, and the break ends this thread.
                                Mut.WaitOne();
                            }
                            catch { }
                            DataPackage.Position = 0;
                            DataPackageCount = 0;
                            DisconnectedFromServer(new HokmException("عدم توانایی در ارسال اطلاعات به سرور" +
                                Environment.NewLine + ex.Message, ex));
                            break;
                        }

                    }

                    Thread.Sleep(10);
                }
            }
            catch (ThreadAbortException)
            {

            }
            catch (System.Exception ex)
            {
                DisconnectedFromServer(new HokmException(ex.Message, ex));
            }
        }

        private static int ReadInt()
        {
            return ShareFunctions.ReadInt(ServerStream);
        }
        /// <summary>
        /// Reads an int length, then that many single bytes. For example, size 3 consumes the
        /// 4-byte int followed by 3 payload bytes. A negative size makes the array allocation
        /// throw.
        /// </summary>
        private static byte[] ReadArray()
        {
            int size = ReadInt();
            byte[] ret = new byte[size];
            for (int i = 0; i < size; i++)
            {
                ret[i] = ReadByte();
            }
            return ret;
        }
        private static string ReadString()
        {
            return ShareFunctions.ReadString(ServerStream);
        }
        /// <summary>
        /// Every failure, including the end of stream and the receive timeout, is rethrown as
        /// HokmException with the read-error text. RecieveFunction's HokmException catch therefore
        /// handles those cases, not its IOException catch.
        /// </summary>
        private static byte ReadByte()
        {
            byte ret = 0;
            try
            {
                int i = ServerStream.ReadByte();
                if (i == -1)
                {
                    throw new HokmException("پایان جریان داده");
                }
                ret = System.Convert.ToByte(i);
            }
            catch (System.Exception ex)
            {
                throw new HokmException("خطا در دریافت اطلاعات از سرور" +
                    Environment.NewLine + ex.Message, ex);
            }
            return ret;
        }
        #endregion
    }
}
