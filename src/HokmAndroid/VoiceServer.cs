/*
 * Keeps one TCP link to a voice server and moves voice data over it with two background threads.
 * ConnectToServer connects on its own thread, then starts two loops. The receive loop reads one
 * command byte at a time and hands voice packets to the chat box. The send loop flushes the bytes
 * that SendCommand has buffered, and that buffer and its byte count are shared between callers and
 * the send loop under a mutex. Connection progress and loss are reported as colored status lines
 * queued to DoRecieveCommands and run on the UI thread.
 */
using ShareNameSpace;
using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace HokmAndroid
{
    class VoiceServer
    {
        /// <summary>
        /// Outgoing bytes waiting to be sent. Only the first DataPackageCount bytes from position 0
        /// are valid, because the stream is rewound, not cleared, after each flush.
        /// </summary>
        static MemoryStream DataPackage = new MemoryStream();
        static int DataPackageCount = 0;
        static TcpClient ServerSocket = null;
        static NetworkStream ServerStream = null;
        /// <summary>
        /// Guards DataPackage and DataPackageCount. A Mutex is owned by the thread that waited on
        /// it, so each release has to happen on that same thread.
        /// </summary>
        static Mutex Mut = new Mutex();

        //--------------------------------------------------------------------------------
        public static void ConnectToServer()
        {
            // Drops anything buffered for an earlier link before connecting again.
            DataPackage.Seek(0, SeekOrigin.Begin);
            DataPackageCount = 0;
            ArrayList connectingMessage = new ArrayList();
            // Light green as red, green and blue bytes, then the text, as in every chat-box status
            // message in this class.
            connectingMessage.Add((byte)50);
            connectingMessage.Add((byte)255);
            connectingMessage.Add((byte)50);
            connectingMessage.Add("در حال اتصال به سرور صوتی ...");
            DoRecieveCommands.Qu.Enqueue(new Task(DoRecieveCommands.MessageInChatBox, connectingMessage));
            // The status message is queued first, then PopAndDo is posted to the UI thread to run
            // it.
            UI.actLoginActivity.RunOnUiThread(DoRecieveCommands.PopAndDo);

            // Connecting blocks, so it runs on its own thread and the caller returns at once.
            Thread t1 = new Thread(new ThreadStart(() =>
            {
                try
                {
                    // If this throws, the catch posts an error status and returns without starting
                    // either loop.
                    ServerSocket = new System.Net.Sockets.TcpClient("voice-host.example", 4206);
                    ArrayList connectedMessage = new ArrayList();
                    connectedMessage.Add((byte)50);
                    connectedMessage.Add((byte)255);
                    connectedMessage.Add((byte)50);
                    connectedMessage.Add("ارتباط با سرور صوتی برقرار شد");
                    DoRecieveCommands.Qu.Enqueue(new Task(DoRecieveCommands.MessageInChatBox, connectedMessage));
                    UI.actLoginActivity.RunOnUiThread(DoRecieveCommands.PopAndDo);
                }
                catch
                {
                    ArrayList failedMessage = new ArrayList();
                    failedMessage.Add((byte)50);
                    failedMessage.Add((byte)255);
                    failedMessage.Add((byte)50);
                    failedMessage.Add("!!!عدم توانایی در اتصال به سرور صوتی!!!");
                    DoRecieveCommands.Qu.Enqueue(new Task(DoRecieveCommands.MessageInChatBox, failedMessage));
                    UI.actLoginActivity.RunOnUiThread(DoRecieveCommands.PopAndDo);
                    return;
                }

                // A read or write that stalls for 20 seconds throws, and the loops treat that as a
                // lost link.
                ServerSocket.ReceiveTimeout = 20000;
                ServerSocket.SendTimeout = 20000;
                ServerSocket.ReceiveBufferSize = 8192;                

                ServerStream = ServerSocket.GetStream();

                thrSend = new Thread(new ThreadStart(SendFunction));
                thrRCV = new Thread(new ThreadStart(RecieveFunction));

                thrSend.Name = "SendThread";
                thrRCV.Name = "RCVThread";

                thrRCV.Start();
                thrSend.Start();

            }));
            t1.Start();
        }

        static Thread thrSend;
        static Thread thrRCV;

        //--------------------------------------------------------------------------------
        private static void RecieveFunction()
        {
            while (true)
            {
                try
                {
                    // Polls instead of blocking, so a closed link can be noticed in the else
                    // branch.
                    if (ServerStream.DataAvailable)
                    {
                        int c = ServerStream.ReadByte();
                        // -1 means end of stream. It is skipped, and the next pass's poll check
                        // decides whether the link is gone.
                        if (c == -1)
                        {
                            continue;
                        }                        

                        // The byte is cast with no range check. YouAreOnline and any value with no
                        // matching command are ignored.
                        VoiceServerCommand server_Command = (VoiceServerCommand)c;

                        switch (server_Command)
                        {
                            case VoiceServerCommand.YouAreOnline:                                
                                break;
                            case VoiceServerCommand.VoicePacket:
                                
                                // ShareFunctions.ReadArray reads the packet body that follows the
                                // command byte, and the result goes to the chat box. If actChatBox
                                // is null this throws, and the catch treats it as a lost link.
                                UI.actChatBox.listen(ShareFunctions.ReadArray(ServerStream));
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // Readable with nothing to read: the server has ended the link.
                        if (ServerSocket.Client.Poll(0, SelectMode.SelectRead) && ServerSocket.Available == 0)
                            throw new IOException("پایان جریان داده");
                        // Sleeps only when nothing was waiting, so packets that arrive back to
                        // back are read without delay.
                        Thread.Sleep(100);
                    }
                }
                catch
                {
                    // Any error, including a read error or the throw above, closes the socket,
                    // reports the loss and ends this thread.
                    ServerSocket.Close();
                    DisconnectedFromServer();
                    break;
                }
            }
        }
        //--------------------------------------------------------------------------------
        public static bool Connected()
        {
            if (ServerSocket == null)
            {
                return false;
            }
            // TcpClient.Connected reflects the last I/O, so it can stay true for a while after the
            // server has gone.
            return ServerSocket.Connected;
        }
        //--------------------------------------------------------------------------------
        public static void SendCommand(VoiceServerCommand cm, params byte[][] bytes)
        {                    
            try
            {
                // A failed wait is ignored and the write goes ahead anyway.
                Mut.WaitOne();
            }
            catch
            {
            }
            // Only buffers: one command byte, then each array in order, and SendFunction sends the
            // batch on its next pass. For example, a command with arrays of 3 and 5 bytes adds 9
            // to DataPackageCount.
            DataPackage.WriteByte((byte)cm);
            DataPackageCount++;
            foreach (byte[] item in bytes)
            {

                DataPackage.Write(item, 0, item.Length);
                DataPackageCount += item.Length;
            }
            try
            {
                Mut.ReleaseMutex();
            }
            catch
            {
            }
        }

        //--------------------------------------------------------------------------------
        private static void SendFunction()
        {
            try
            {
                while (true)
                {
                    // Checked every 10 ms without the lock; the copy below is taken under it.
                    if (DataPackageCount > 0)
                    {
                        try
                        {
                            Mut.WaitOne();
                        }
                        catch
                        {
                        }
                        // Copies all pending bytes and rewinds under the lock, so commands added
                        // during the network write start a new batch at position 0.
                        byte[] data1 = new byte[DataPackageCount];
                        DataPackage.Position = 0;
                        DataPackage.Read(data1, 0, DataPackageCount);
                        DataPackage.Position = 0;
                        DataPackageCount = 0;                        
                        try
                        {
                            Mut.ReleaseMutex();
                        }
                        catch
                        {
                        }
                        try
                        {
                            // Written outside the lock so SendCommand callers are not held up by a
                            // slow socket.
                            ServerStream.Write(data1, 0, data1.Length);
                            data1 = null;
                        }
                        catch (IOException)
                        {
                            try
                            {
                                // Takes the lock before discarding the pending bytes.
                                // DisconnectedFromServer releases it on this same thread.
                                Mut.WaitOne();
                            }
                            catch
                            {
                            }
                            DataPackage.Position = 0;
                            DataPackageCount = 0;
                            
                            DisconnectedFromServer();
                            break;
                        }
                    }
                    Thread.Sleep(10);
                }
            }
            catch (Exception)
            {
                // Any other error also reports the loss, and the thread ends here.
                DisconnectedFromServer();

            }
        }

        //--------------------------------------------------------------------------------
        private static void DisconnectedFromServer()
        {
            try
            {
                // Balances the wait taken in SendFunction's IOException path. On other paths this
                // thread does not own the mutex, so the release throws and is ignored.
                Mut.ReleaseMutex();
            }
            catch
            {
            }
            ArrayList disconnectedMessage = new ArrayList();
            disconnectedMessage.Add((byte)50);
            disconnectedMessage.Add((byte)255);
            disconnectedMessage.Add((byte)50);
            disconnectedMessage.Add("!!!ارتباط با سرور صوتی قطع شد!!!");
            DoRecieveCommands.Qu.Enqueue(new Task(DoRecieveCommands.MessageInChatBox, disconnectedMessage));
            UI.actLoginActivity.RunOnUiThread(DoRecieveCommands.PopAndDo);
        }

        //--------------------------------------------------------------------------------
        internal static void Disconnect()
        {
            // Closing the socket also makes the receive loop fail on its next pass and end through
            // its exception path.
            ServerSocket?.Close();
            DisconnectedFromServer();
        }
    }
}
