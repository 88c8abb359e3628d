/*
 * The logger record that native code receives: the level checks, the log calls and the create and
 * destroy callbacks, each a delegate that native code calls through its function pointer, and the
 * address of the unmanaged block that holds the record.
 */
using System;
using System.Runtime.InteropServices;

namespace DORTELOR.NET.Logging.Interface
{
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool CreateLoggerFn(IntPtr name, out IntPtr handle);
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void DestroyLoggerFn(IntPtr handle);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool IsFatalFn(IntPtr handle);
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool IsErrorFn(IntPtr handle);
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool IsWarningFn(IntPtr handle);
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool IsInfoFn(IntPtr handle);
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool IsDebugFn(IntPtr handle);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void FatalFn(IntPtr handle, IntPtr msg);
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void ErrorFn(IntPtr handle, IntPtr msg);
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void WarningFn(IntPtr handle, IntPtr msg);
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void InfoFn(IntPtr handle, IntPtr msg);
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void DebugFn(IntPtr handle, IntPtr msg);

    public interface DORTELOR_LogInterface
    {
        CreateLoggerFn CreateLogger { get; }
        DestroyLoggerFn DestroyLogger { get; }

        IsFatalFn IsFatal { get; }
        IsErrorFn IsError { get; }
        IsWarningFn IsWarning { get; }
        IsInfoFn IsInfo { get; }
        IsDebugFn IsDebug { get; }

        FatalFn Fatal { get; }
        ErrorFn Error { get; }
        WarningFn Warning { get; }
        InfoFn Info { get; }
        DebugFn Debug { get; }

        /// <summary>
        /// Address of the unmanaged block holding the record.
        /// </summary>
        IntPtr Handle { get; }
    }
}
