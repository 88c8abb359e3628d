/*
 * Configures log4net from code by attaching a size-based rolling file appender to the root logger,
 * with the root level chosen by a numeric flag.
 */
namespace RADorraviaGetEmployeeData.Utils
{
    using System.IO;
    using System.Reflection;
    using log4net;
    using log4net.Appender;
    using log4net.Core;
    using log4net.Layout;
    using log4net.Repository.Hierarchy;

    /// <summary>
    /// Logging utils
    /// </summary>
    internal static class LogUtils
    {
        internal static void InitLogging(string logFile, int enableDebugLogging)
        {
            // An empty or whitespace path returns before any appender is added, so log4net stays
            // unconfigured.
            if (string.IsNullOrWhiteSpace(logFile))
                return;

            Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository();

            PatternLayout patternLayout = new PatternLayout();
            patternLayout.ConversionPattern = "%date [%thread] %-5level %logger - %message%newline";
            patternLayout.ActivateOptions();

            RollingFileAppender roller = new RollingFileAppender();
            roller.AppendToFile = true;
            roller.File = logFile;
            roller.Layout = patternLayout;
            // The file rolls at 10MB, and at most five older files are kept.
            roller.MaxSizeRollBackups = 5;
            roller.MaximumFileSize = "10MB";
            roller.RollingStyle = RollingFileAppender.RollingMode.Size;
            // Current output always goes to logFile itself; earlier content is moved into numbered
            // backups.
            roller.StaticLogFileName = true;
            // The options set above take effect only when ActivateOptions runs, so it must come
            // after every property.
            roller.ActivateOptions();
            hierarchy.Root.AddAppender(roller);

            // Only the value 1 turns on Debug. Any other value, such as 0 or 2, gives Info.
            hierarchy.Root.Level = enableDebugLogging == 1 ? Level.Debug : Level.Info;
            hierarchy.Configured = true;

            Log.Debug("InitLogging() - Logging has been initialized");
        }

        /// <summary>
        /// Logger
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType ?? typeof(LogUtils));
    }
}
