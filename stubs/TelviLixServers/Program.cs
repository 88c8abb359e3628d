/*
 * Starts the stand-ins for the four servers that TelviLix calls (one project holds them; see StandInServer.cs).
 * Usage: TelviLixServers.exe [esc=PORT] [drive=PORT] [ca=PORT] [talvozo=PORT] [registry=FILE]
 * All started servers share one registry (default: registry.json beside the program). Enter stops them
 * (without a console they run until ended).
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelviLixServers
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var opts = args.Select(a => a.Split(new[] { '=' }, 2)).ToDictionary(a => a[0], a => a.Length > 1 ? a[1] : "");
            var registry = Registry.Load(opts.TryGetValue("registry", out var file) ? file : Registry.DefaultPath);
            var servers = new List<StandInServer>();
            foreach (var o in opts.Where(o => o.Key != "registry"))
            {
                var port = int.Parse(o.Value);
                StandInServer server;
                switch (o.Key)
                {
                    case "esc": server = new EscServer(port, registry); break;
                    case "drive": server = new DriveServer(port); break;
                    case "ca": server = new CaServer(port, registry); break;
                    case "talvozo": server = new TalvoZoServer(port, registry); break;
                    default: Console.Error.WriteLine("unknown server " + o.Key); return;
                }
                server.Start();
                servers.Add(server);
                Console.WriteLine($"{o.Key} stand-in listening on {server.Url}");
            }
            if (servers.Count == 0)
            {
                Console.Error.WriteLine("Usage: TelviLixServers.exe [esc=PORT] [drive=PORT] [ca=PORT] [talvozo=PORT] [registry=FILE]");
                return;
            }
            if (Console.ReadLine() == null) // no console: run until killed
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            servers.ForEach(s => s.Dispose());
        }
    }
}
