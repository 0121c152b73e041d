// Stand-in plumbing shared by the stand-in game and voice servers: a TCP listener on 127.0.0.1, one
// client at a time, what it sent (decoded) and the operator lines common to both.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Servers
{
    public abstract class Server
    {
        readonly int port;
        readonly string prefix;
        readonly List<string> received = new List<string>();
        readonly List<string> pending = new List<string>();
        readonly object sendLock = new object();
        TcpListener listener;
        TcpClient client;
        TextWriter output;

        protected Server(int port, string prefix)
        {
            this.port = port;
            this.prefix = prefix;
            Output = Console.Out;
        }

        public TextWriter Output
        {
            get
            {
                return output;
            }
            set
            {
                output = TextWriter.Synchronized(value);
            }
        }

        /// <summary>What the current client sent, decoded, oldest first (cleared when a client connects).</summary>
        public string[] Received
        {
            get
            {
                lock (received)
                {
                    return received.ToArray();
                }
            }
        }

        public void Start()
        {
            var l = new TcpListener(IPAddress.Loopback, port);
            l.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            l.Start();
            listener = l;
            Print("listening on 127.0.0.1:" + port);
            new Thread(() => Accept(l)) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener?.Stop();
            Close();
        }

        /// <summary>Runs one operator line as typed on the console; false (and an error printed) when it failed.</summary>
        public bool Execute(string line)
        {
            try
            {
                var t = Split(line);
                if (prefix != "" && t.Count > 0 && t[0] == prefix.Trim())
                {
                    t.RemoveAt(0);
                }
                if (t.Count == 0)
                {
                    return true;
                }
                switch (t[0])
                {
                    case "sleep":
                        Thread.Sleep(int.Parse(t[1]));
                        return true;
                    case "wait":
                        var timeout = t.Count > 2 ? int.Parse(t[2]) : 60000;
                        if (!IsCommand(t[1]))
                        {
                            throw new ArgumentException("no client command " + t[1]);
                        }
                        if (WaitFor(t[1], timeout) == null)
                        {
                            throw new TimeoutException("no " + t[1] + " within " + timeout + " ms");
                        }
                        return true;
                    case "close":
                        Close();
                        return true;
                }
                Run(t);
                return true;
            }
            catch (Exception e)
            {
                Print("error: " + (e is ArgumentOutOfRangeException ? "a value is missing" : e.Message));
                return false;
            }
        }

        /// <summary>
        /// The first command of that name the client sent that no earlier WaitFor returned, waiting for
        /// it up to timeoutMs; null on timeout.
        /// </summary>
        public string WaitFor(string clientCommandName, int timeoutMs = 10000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            lock (received)
            {
                while (true)
                {
                    var i = pending.FindIndex(x => x == clientCommandName || x.StartsWith(clientCommandName + " "));
                    if (i >= 0)
                    {
                        var line = pending[i];
                        pending.RemoveAt(i);
                        return line;
                    }
                    var left = (int)(end - DateTime.UtcNow).TotalMilliseconds;
                    if (left <= 0)
                    {
                        return null;
                    }
                    Monitor.Wait(received, left);
                }
            }
        }

        protected abstract bool IsCommand(string name);

        protected abstract string Decode(int command, NetworkStream s);

        protected abstract void Run(List<string> tokens);

        protected void Print(string line)
        {
            Output.WriteLine(prefix + line);
        }

        /// <summary>Sends one command's bytes to the client, waiting up to 5 s for one to connect.</summary>
        protected void Send(byte[] data)
        {
            TcpClient c;
            lock (received)
            {
                var end = DateTime.UtcNow.AddSeconds(5);
                while (client == null && DateTime.UtcNow < end)
                {
                    Monitor.Wait(received, 100);
                }
                c = client;
            }
            if (c == null)
            {
                throw new InvalidOperationException("no client connected");
            }
            lock (sendLock)
            {
                c.GetStream().Write(data, 0, data.Length);
            }
        }

        protected static int ReadByte(Stream s)
        {
            var b = s.ReadByte();
            if (b == -1)
            {
                throw new EndOfStreamException();
            }
            return b;
        }

        protected static string Quote(string s)
        {
            return s == "" || s.IndexOfAny(new[] { ' ', '\t', '"' }) >= 0 ? "\"" + s + "\"" : s;
        }

        /// <summary>Closes the client's link, as a server ending it does.</summary>
        void Close()
        {
            TcpClient c;
            lock (received)
            {
                c = client;
                client = null;
            }
            if (c != null)
            {
                c.Client.Close();
            }
        }

        void Accept(TcpListener l)
        {
            while (true)
            {
                TcpClient c;
                try
                {
                    c = l.AcceptTcpClient();
                }
                catch
                {
                    return;
                }
                Close();
                lock (received)
                {
                    received.Clear();
                    pending.Clear();
                    client = c;
                    Monitor.PulseAll(received);
                }
                Print("client connected");
                new Thread(() => Read(c)) { IsBackground = true }.Start();
            }
        }

        void Read(TcpClient c)
        {
            string error = null;
            try
            {
                var s = c.GetStream();
                int b;
                while ((b = s.ReadByte()) != -1)
                {
                    var line = Decode(b, s);
                    Print("< " + line);
                    lock (received)
                    {
                        if (client == c)
                        {
                            received.Add(line);
                            pending.Add(line);
                            Monitor.PulseAll(received);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            lock (received)
            {
                if (client != c)
                {
                    error = null;
                }
                else
                {
                    client = null;
                }
            }
            c.Close();
            Print("client disconnected" + (error == null ? "" : ": " + error));
        }

        static List<string> Split(string line)
        {
            var t = new List<string>();
            var i = 0;
            while (i < line.Length)
            {
                if (char.IsWhiteSpace(line[i]))
                {
                    i++;
                    continue;
                }
                var sb = new StringBuilder();
                var quoted = false;
                for (; i < line.Length && (quoted || !char.IsWhiteSpace(line[i])); i++)
                {
                    if (line[i] == '"')
                    {
                        quoted = !quoted;
                    }
                    else
                    {
                        sb.Append(line[i]);
                    }
                }
                if (quoted)
                {
                    throw new FormatException("unclosed quote");
                }
                t.Add(sb.ToString());
            }
            return t;
        }
    }
}
