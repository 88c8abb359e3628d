// Plays the native side of the logging bridge: it takes the logger record's function pointers
// and calls them, as native code would (it makes its own logger through the record's create callback);
// the lines come out of a console logger.
// Usage: Example.exe [logger name] [message]
using System;
using System.Runtime.InteropServices;
using DORTELOR.NET.Logging.Interface;
using DORTELOR.NET.Logging.MicrosoftExtensionsLogging;
using Microsoft.Extensions.Logging;

static class Program
{
    static T Fn<T>(IntPtr block, int slot) where T : Delegate
        => Marshal.GetDelegateForFunctionPointer<T>(Marshal.ReadIntPtr(block, slot * IntPtr.Size));

    static void Main(string[] args)
    {
        string name = args.Length > 0 ? args[0] : "native";
        string text = args.Length > 1 ? args[1] : "hello from native code";
        using (var loggerFactory = LoggerFactory.Create(b => b.AddSimpleConsole().SetMinimumLevel(LogLevel.Information)))
        using (var factory = new UnmanagedLoggerFactory(loggerFactory))
        {
            IntPtr root = factory.CreateLogger("host").Handle;
            IntPtr msg = Marshal.StringToHGlobalUni(name);
            Fn<CreateLoggerFn>(root, 0)(msg, out IntPtr block);
            Marshal.FreeHGlobal(msg);
            msg = Marshal.StringToHGlobalUni(text);
            Console.WriteLine("IsDebug: " + Fn<IsDebugFn>(block, 6)(block) + ", IsInfo: " + Fn<IsInfoFn>(block, 5)(block));
            Fn<InfoFn>(block, 10)(block, msg);
            Fn<WarningFn>(block, 9)(block, msg);
            Fn<ErrorFn>(block, 8)(block, msg);
            Fn<DebugFn>(block, 11)(block, msg);
            Marshal.FreeHGlobal(msg);
            Fn<DestroyLoggerFn>(block, 1)(block);
        }
    }
}
