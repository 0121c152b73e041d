// Stands in for the voice server (TCP 4206): prints what the client sends and sends what the operator
// types (`voice <n>`: a VoicePacket of n bytes of a tone, 8000 Hz 8-bit mono PCM as ChatBoxActivity plays).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using ShareNameSpace;

namespace Servers
{
    public class VoiceServer : Server
    {
        public VoiceServer() : base(4206, "voice ")
        {
        }

        protected override bool IsCommand(string name)
        {
            return Enum.GetNames(typeof(VoiceServerCommand)).Contains(name);
        }

        protected override string Decode(int command, NetworkStream s)
        {
            switch ((VoiceServerCommand)command)
            {
                case VoiceServerCommand.YouAreOnline:
                    Send(new[] { (byte)VoiceServerCommand.YouAreOnline });
                    return "YouAreOnline";
                case VoiceServerCommand.VoicePacket:
                    return "VoicePacket " + ShareFunctions.ReadArray(s).Length;
                case VoiceServerCommand.GoOffMic:
                    return "GoOffMic";
            }
            return "unknown " + command;
        }

        protected override void Run(List<string> t)
        {
            VoiceServerCommand command;
            int n;
            if (int.TryParse(t[0], out n) && n > 0 && n <= 999999)
            {
                var tone = Enumerable.Range(0, n).Select(i => (byte)(128 + 100 * Math.Sin(2 * Math.PI * 440 * i / 8000)));
                Send(new[] { (byte)VoiceServerCommand.VoicePacket }.Concat(ShareFunctions.WriteInt(n)).Concat(tone).ToArray());
                t.Insert(0, "VoicePacket");
            }
            else if (t.Count == 1 && Enum.TryParse(t[0], true, out command) && command != VoiceServerCommand.VoicePacket && IsCommand(command.ToString()))
            {
                Send(new[] { (byte)command });
            }
            else
            {
                throw new ArgumentException("voice takes <bytes 1-999999>, GoOffMic, YouAreOnline, close, wait or sleep");
            }
            Print("> " + string.Join(" ", t));
        }
    }
}
