/*
 * Hands out logger records placed in unmanaged memory, each wrapping a managed ILogger from the
 * supplied factory and keyed by the address of its own block. CreateLogger turns the name into a
 * wide string, lets CreateLoggerImpl allocate and fill the block, then returns the stored struct.
 * Every record carries this factory's create and destroy methods, so native code can make and free
 * loggers the same way. Dispose frees every block still registered.
 */
using DORTELOR.NET.Interop;
using DORTELOR.NET.Logging.Interface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;

namespace DORTELOR.NET.Logging.MicrosoftExtensionsLogging
{
    [DebuggerDisplay("{" + nameof(GetDebuggerDisplay) + "(),nq}")]
    public class UnmanagedLoggerFactory : IDisposable
    {
        /// <summary>
        /// Maps each block's address to its ILogger and the struct copied there; an entry exists
        /// only while its block is allocated.
        /// </summary>
        private readonly Dictionary<IntPtr, (ILogger logger, UnmanagedLogger unmanagedLogger)> _loggers;
        private readonly ILoggerFactory _loggerFactory;

        public UnmanagedLoggerFactory(ILoggerFactory loggerFactory)
        {
            _loggers = new Dictionary<IntPtr, (ILogger logger, UnmanagedLogger unmanagedLogger)>();
            _loggerFactory = loggerFactory;
        }

        /// <summary>
        /// Creates a new unmanaged logger instance. It will be destroyed when this class is disposed
        /// </summary>
        public DORTELOR_LogInterface CreateLogger(string name = null)
        {
            // The wide string is released when CreateLogger returns, so its pointer is valid only
            // inside CreateLoggerImpl, which copies it to a managed string first.
            using var wsName = (WideString)name;

            CreateLoggerImpl((IntPtr)wsName, out IntPtr handle);

            // The handle is the key CreateLoggerImpl has just added, so this lookup always
            // succeeds.
            return _loggers[handle].unmanagedLogger;
        }

        private bool CreateLoggerImpl(IntPtr pName, out IntPtr handle)
        {
            var name = WideString.PtrToString(pName);

            var pObj = Marshal.AllocHGlobal(Marshal.SizeOf<UnmanagedLogger>());

            // A null name becomes "<null>" for both the ILogger category and the stored name.
            var newLogger = _loggerFactory.CreateLogger(name ?? (name = "<null>"));

            var newUnmanagedLogger = new UnmanagedLogger(pObj, name, newLogger, CreateLoggerImpl, DestroyLoggerImpl);
            // False because the block is newly allocated and holds no earlier structure to
            // release.
            Marshal.StructureToPtr(newUnmanagedLogger, pObj, false);

            _loggers.Add(pObj, (newLogger, newUnmanagedLogger));

            handle = pObj;
            return true;
        }

        private void DestroyLoggerImpl(IntPtr handle)
        {
            // Remove returns false for an unknown or already freed handle, so a repeated destroy
            // does nothing instead of freeing twice.
            if (_loggers.Remove(handle))
            {
                Marshal.DestroyStructure<UnmanagedLogger>(handle);
                Marshal.FreeHGlobal(handle);
            }
        }

        private string GetDebuggerDisplay() => $"{nameof(UnmanagedLoggerFactory)}";

        #region implement IDisposable

        private bool _disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                // Copies the keys first because DestroyLoggerImpl removes entries, which would
                // break enumeration of the live dictionary.
                foreach (var l in new List<IntPtr>(_loggers.Keys))
                {
                    DestroyLoggerImpl(l);
                }

                _disposedValue = true;
            }
        }

        /// <summary>
        /// Frees the unmanaged blocks even when Dispose was never called.
        /// </summary>
        ~UnmanagedLoggerFactory()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
