// Stand-in for the DORRAVIA server (see DorraviaServer.cs): DorraviaServer.exe PORT [DATAFILE]
using System;
using System.IO;
using System.Threading;

namespace DorraviaServer
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: DorraviaServer.exe PORT [DATAFILE]");
                return 1;
            }
            string dataFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dorravia-data.xml");
            var server = new DorraviaServer(port, dataFile) { Log = Console.Out };
            server.Start();
            Console.WriteLine("DORRAVIA stand-in listening on " + server.Url + " with " + dataFile);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
