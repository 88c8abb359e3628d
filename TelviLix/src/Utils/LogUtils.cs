/*
 * Configures log4net in code: given a file path, it adds a size-based rolling file appender to the
 * root logger and sets the level to Debug or Info from LogLevelDebug.
 */
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using System.IO;

namespace TelviLix.Utils
{
    internal static class LogUtils
    {
        private static readonly ILog Log = log4net.LogManager.GetLogger(typeof(LogUtils));

        /// <summary>
        /// Read only inside InitLogging, so it must be set before that call; changing it later
        /// leaves the root level as it was.
        /// </summary>
        public static bool LogLevelDebug{get;internal set;}

        internal static void InitLogging(string logFile)
        {
            // With no path, nothing is added and the log4net setup is left unchanged.
            if (string.IsNullOrWhiteSpace(logFile))
            {
                return;
            }

            Hierarchy hierarchy = (Hierarchy)log4net.LogManager.GetRepository();

            PatternLayout patternLayout = new PatternLayout();
            patternLayout.ConversionPattern = "%date [%thread] %-5level %logger - %message%newline";
            patternLayout.ActivateOptions();

            RollingFileAppender roller = new RollingFileAppender();
            roller.AppendToFile = true;
            roller.File = logFile;
            roller.Layout = patternLayout;
            // The file rolls at 10MB and keeps at most five backups.
            roller.MaxSizeRollBackups = 5;
            roller.MaximumFileSize = "10MB";
            roller.RollingStyle = RollingFileAppender.RollingMode.Size;
            roller.StaticLogFileName = true;
            roller.ActivateOptions();
            hierarchy.Root.AddAppender(roller);

            hierarchy.Root.Level = LogLevelDebug ? Level.Debug : Level.Info;
            hierarchy.Configured = true;
            Log.Debug("InitLogging() - Logging has been initialized");
        }

    }
}
