// Starts the stand-ins for the game server, the voice server and the SOAP web service, then reads
// operator lines (UTF-8) from stdin: lines starting with `voice` go to the voice server, others to the
// game server; `quit` ends.
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace Servers
{
    static class Program
    {
        static void Main()
        {
            var output = TextWriter.Synchronized(new StreamWriter(Console.OpenStandardOutput(), new UTF8Encoding(false)) { AutoFlush = true });
            var game = new GameServer { Output = output };
            var voice = new VoiceServer { Output = output };
            var soap = new SoapServer { Output = output };
            foreach (var start in new Action[] { game.Start, voice.Start, soap.Start })
            {
                try
                {
                    start();
                }
                catch (Exception e)
                {
                    output.WriteLine("error: cannot start: " + e.Message);
                }
            }
            var input = new StreamReader(Console.OpenStandardInput(), new UTF8Encoding(false));
            string line;
            while ((line = input.ReadLine()) != null && line.Trim() != "quit")
            {
                var t = line.Trim();
                (t == "voice" || t.StartsWith("voice ") ? (Server)voice : game).Execute(line);
            }
            if (line == null)
            {
                output.WriteLine("stdin closed; serving until killed");
                Thread.Sleep(Timeout.Infinite);
            }
            game.Stop();
            voice.Stop();
            soap.Stop();
        }
    }
}
