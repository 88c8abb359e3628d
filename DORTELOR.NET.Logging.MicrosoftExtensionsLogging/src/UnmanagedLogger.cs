/*
 * Exposes a managed ILogger to native callers through delegate fields. The factory copies this
 * struct into unmanaged memory at the address kept as its handle, and supplies the create and
 * destroy callbacks. Each level check maps onto a LogLevel, with fatal becoming Critical, and each
 * log call turns the message pointer into a managed string before logging. The first delegate
 * argument is ignored, since every delegate already captures its own logger.
 */
using System;
using System.Diagnostics;
using Microsoft.Extensions.Logging;
using DORTELOR.NET.Logging.Interface;
using DORTELOR.NET.Interop;

namespace DORTELOR.NET.Logging.MicrosoftExtensionsLogging
{
    [DebuggerDisplay("UnmanagedLogger: {" + nameof(_name) + ",nq}")]
    internal readonly struct UnmanagedLogger : DORTELOR_LogInterface
    {
        private readonly CreateLoggerFn _createLoggerFn;
        /// <summary>
        /// DestroyLogger frees the block holding this struct, so nothing may use it afterwards.
        /// </summary>
        private readonly DestroyLoggerFn _destroyLoggerFn;

        private readonly IsFatalFn _isFatalFn;
        private readonly IsErrorFn _isErrorFn;
        private readonly IsWarningFn _isWarningFn;
        private readonly IsInfoFn _isInfoFn;
        private readonly IsDebugFn _isDebugFn;

        private readonly FatalFn _fatalFn;
        private readonly ErrorFn _errorFn;
        private readonly WarningFn _warningFn;
        private readonly InfoFn _infoFn;
        private readonly DebugFn _debugFn;

        /// <summary>
        /// Address of the unmanaged block holding this struct; it is also the factory's dictionary
        /// key.
        /// </summary>
        private readonly IntPtr _handle;
        private readonly string _name;

        public UnmanagedLogger(IntPtr handle, string name, ILogger logger, CreateLoggerFn createLoggerFn, DestroyLoggerFn destroyLoggerFn)
        {
            _createLoggerFn = createLoggerFn;
            _destroyLoggerFn = destroyLoggerFn;

            // The answer comes only from the captured ILogger's enabled levels, e.g. Critical is
            // enabled whenever Error is.
            _isFatalFn = _ => logger.IsEnabled(LogLevel.Critical);
            _isErrorFn = _ => logger.IsEnabled(LogLevel.Error);
            _isWarningFn = _ => logger.IsEnabled(LogLevel.Warning);
            _isInfoFn = _ => logger.IsEnabled(LogLevel.Information);
            _isDebugFn = _ => logger.IsEnabled(LogLevel.Debug);

            // The message pointer is decoded on every call, so it only has to stay valid during
            // the call.
            _fatalFn = (_, msg) => logger.LogCritical(WideString.PtrToString(msg));
            _errorFn = (_, msg) => logger.LogError(WideString.PtrToString(msg));
            _warningFn = (_, msg) => logger.LogWarning(WideString.PtrToString(msg));
            _infoFn = (_, msg) => logger.LogInformation(WideString.PtrToString(msg));
            _debugFn = (_, msg) => logger.LogDebug(WideString.PtrToString(msg));

            _handle = handle;
            _name = name;
        }

        public CreateLoggerFn CreateLogger => _createLoggerFn;
        public DestroyLoggerFn DestroyLogger => _destroyLoggerFn;

        public IsFatalFn IsFatal => _isFatalFn;
        public IsErrorFn IsError => _isErrorFn;
        public IsWarningFn IsWarning => _isWarningFn;
        public IsInfoFn IsInfo => _isInfoFn;
        public IsDebugFn IsDebug => _isDebugFn;

        public FatalFn Fatal => _fatalFn;
        public ErrorFn Error => _errorFn;
        public WarningFn Warning => _warningFn;
        public InfoFn Info => _infoFn;
        public DebugFn Debug => _debugFn;

        public IntPtr Handle => _handle;

        private string GetDebuggerDisplay() => _name;
    }
}
