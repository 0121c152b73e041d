// The start of the device stand-in: boots the device with the app's launcher activity and reads
// console commands (see Android.Device) from stdin. Usage: Device.exe [data folder]
using System;
using System.IO;
using System.Text;

namespace DeviceStart
{
    static class Program
    {
        static void Main(string[] args)
        {
            var utf8 = new UTF8Encoding(false);
            Console.InputEncoding = utf8;
            Console.OutputEncoding = utf8;
            var exeDir = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            Android.Device.DataDir = args.Length > 0 ? args[0] : Path.Combine(exeDir, "device-data");
            Android.Device.Start(typeof(HokmAndroid.Login).Assembly);
            Android.Device.Console(Console.In);
            Environment.Exit(0);
        }
    }
}
