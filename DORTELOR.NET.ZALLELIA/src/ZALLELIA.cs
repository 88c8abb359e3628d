/*
 * Keeps one process-wide instance of a Windows-only wrapper around the native module and controls
 * its lifetime. Initialize creates that instance under a lock, hooks native logging first if a
 * function pointer is given, and then runs the implementation's own initialization. Dispose clears
 * the shared Instance and calls Uninitialize once. The abstract members are what callers such as
 * ZalleliaExecutor use, with ProcessJson as the single JSON entry point for operations.
 */
using DORTELOR.NET.ZALLELIA.Enums;
using DORTELOR.NET.ZALLELIA.Exceptions;
using Microsoft.Extensions.Logging;

namespace DORTELOR.NET.ZALLELIA
{
    public abstract class ZALLELIA : IDisposable
    {
        /// <summary>
        /// Sync object used to make singleton instance thread-safe.
        /// </summary>
        private static readonly object _sync = new object();
        /// <summary>
        /// Static and assigned with ??=, so only the logger from the first Initialize call is
        /// stored here; loggers passed to later calls do not replace it.
        /// </summary>
        private static ILogger _logger;
        /// <summary>
        /// Guards Dispose so Uninitialize runs at most once per instance, whether it is reached
        /// through Dispose or the finalizer.
        /// </summary>
        private bool _disposedValue;

        /// <summary>
        /// Singleton instance of type <see cref="ZALLELIA"/>. Value is null before initialization and after disposing.
        /// </summary>
        public static ZALLELIA Instance { get; private set; }

        /// <summary>
        /// Creates instance of <see cref="ZALLELIA"/>. Suitable for processing requests.
        /// </summary>
        /// <param name="pfn">Function pointer callback for logging</param>
        /// <param name="guidOptions">GUI options</param>
        /// <param name="initOptions">Initialization options</param>
        /// <returns>Instance of ZALLELIA for specified OS</returns>
        /// <exception cref="NotSupportedException">Thrown when OS other than WINDOWS is detected</exception>
        public static ZALLELIA Initialize(ILogger<ZALLELIA> logger, nint? pfn = null, GuiOptions guidOptions = GuiOptions.cptGuiDefault, InitOptions initOptions = InitOptions.cptInitDefault)
        {
            ThrowHelper.ThrowIfNull(logger);
            _logger ??= logger;

            // The check of Instance and its assignment happen under the same lock, so two
            // concurrent callers cannot both create an instance; whichever enters second sees
            // Instance set and gets the exception.
            lock (_sync)
            {
                if (Instance is not null)
                    throw new ZALLELIAExceptionFromNet("Cannot initialize another instance. Use existing instance (property Instance) or dispose this instance first.");
                logger.LogInformation($"GetInstance({nameof(ILogger)}<{nameof(ZALLELIA)}> logger, nint pfn)");

                if (Instance is not null)
                {
                    logger.LogInformation($"Returning existing {nameof(ZALLELIA)} instance");
                    return Instance;
                }

                logger.LogInformation($"Creating new {nameof(ZALLELIA)} instance");

                // Only Windows gets an implementation; on any other OS, Instance stays null and
                // the NotSupportedException propagates out of the lock.
                if (OperatingSystem.IsWindows())
                    Instance = new ZALLELIAImpl(logger);
                else
                    throw new NotSupportedException("Detected unsupported operating system!");

                // Logging is hooked before Initialize so that native initialization can already
                // report through the callback.
                try
                {
                    if (pfn is not null)
                        Instance.InitializeLogging(pfn.Value);
                    Instance.Initialize(guidOptions, initOptions);
                }
                catch
                {
                    // A failed setup must not stay in Instance, or no later Initialize can succeed.
                    Instance.Dispose();
                    throw;
                }

                return Instance;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    // Only an explicit Dispose clears Instance; while the static property still
                    // refers to the object, it stays reachable and its finalizer cannot run.
                    Instance = null;
                }

                // Runs on both the Dispose and the finalizer paths, so native cleanup still
                // happens when Dispose is never called.
                Uninitialize();
                _disposedValue = true;
            }
        }

        ~ZALLELIA()
        {
            Dispose(disposing: false);
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        protected abstract void Initialize(GuiOptions guidOptions = GuiOptions.cptGuiDefault, InitOptions initOptions = InitOptions.cptInitDefault);
        protected abstract void Uninitialize();
        public abstract void InitializeLogging(nint pfn, bool initSupportLibs = true);
        public abstract void UninitializeLogging();
        public abstract string GetVersionString();
        public abstract void SetProfile(Profile profile);
        public abstract void SetLanguage(string lang);
        public abstract void SetCodePage(string cp);
        public abstract string? GetError();
        public abstract void SetSilent(bool silent = false);
        public abstract string? ProcessJson(string jsonIn);
        protected abstract void Free(nint data);
    }
}
