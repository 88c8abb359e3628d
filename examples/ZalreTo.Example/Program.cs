// Does the host application's part: checks for an update of this program (or of the assembly named on the
// command line) against the upgrade server, then makes the update, printing each result. The upgrade
// module logs through a console logger handed to it as a DORTELOR_LogInterface record; with --no-logger it
// gets none, and a failure also goes to the event log.
// Usage: ZalreTo.Example.exe [--no-logger] UPGRADE_URL [APP_ASSEMBLY]
using System;
using System.Linq;
using System.Reflection;
using DORTELOR.NET.Logging.MicrosoftExtensionsLogging;
using Microsoft.Extensions.Logging;
using ZalreTo;

static class Program
{
    static int Main(string[] args)
    {
        var noLogger = args.Length > 0 && args[0] == "--no-logger";
        if (noLogger)
            args = args.Skip(1).ToArray();
        if (args.Length < 1)
        {
            Console.WriteLine("Usage: ZalreTo.Example.exe [--no-logger] UPGRADE_URL [APP_ASSEMBLY]");
            return 1;
        }
        var app = args.Length > 1 ? Assembly.LoadFrom(args[1]) : Assembly.GetExecutingAssembly();
        using (var loggerFactory = LoggerFactory.Create(b => b.AddSimpleConsole().SetMinimumLevel(LogLevel.Information)))
        using (var factory = new UnmanagedLoggerFactory(loggerFactory))
        {
            try
            {
                var manager = noLogger ? new UpgradeManager(app, args[0])
                                       : new UpgradeManager(app, args[0], factory.CreateLogger("dortelor_upgrade_klient"));
                manager.UpgradeChanged += () => Console.WriteLine("UpgradeChanged raised");
                manager.CheckUpdate().GetAwaiter().GetResult();
                Console.WriteLine($"{app.GetName().Name} {app.GetName().Version}: IsUpgradeAvailable={manager.IsUpgradeAvailable}, NewVersionNumber={manager.NewVersionNumber ?? "(none)"}");
                if (manager.NewVersionNumber != null)
                    Console.WriteLine($"AppVersion {manager.NewVersionNumber} > {app.GetName().Version}: {new AppVersion(manager.NewVersionNumber) > new AppVersion(app.GetName().Version.ToString())}");
                Console.WriteLine("MakeUpdate: " + manager.MakeUpdate().GetAwaiter().GetResult());
                Console.WriteLine("Module log:" + Environment.NewLine + manager.TryGetUpgradeWrapperLog());
                return 0;
            }
            catch (ZalreToException e)
            {
                Console.WriteLine($"ZalreToException {e.ErrorCode}: {e.Message}");
                return 2;
            }
        }
    }
}
