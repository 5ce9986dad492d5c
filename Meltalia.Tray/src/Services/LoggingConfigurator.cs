/*
 * Builds the global NLog setup: the runtime mode picks a configurator, which calls Configure with
 * its log path to install one size-capped rolling file target and one rule. Configure replaces
 * LogManager's configuration as a whole, and ChangeLogLevel later edits that rule in place, so it
 * must run after Configure. Dispose follows the standard pattern, and subclasses do any cleanup.
 */
using Meltalia.Tray.Infrastructure.Services;
using Meltalia.Tray.Utils.Options;
using NLog;
using NLog.Config;
using NLog.Targets;
using System;
using System.Text;

namespace Meltalia.Tray.Services
{
    abstract class LoggingConfigurator : IDisposable
    {
        private const string LogTarget = "rollingfile";
        /// <summary>
        /// Once the log grows past 1 MiB (1048576 bytes), it is rolled into numbered archives, and
        /// at most three of them are kept.
        /// </summary>
        private const long ArchiveMaxSizeInBytes = 1048576L;
        private const int MaxArchivedFiles = 3;

        public static IDisposable Config(RuntimeModes runtimeMode, Option<LogLevel> logLevel)
        {
            // Preview mode gets the preview configurator, and every other mode falls through to
            // the coordinator one.
            if (runtimeMode == RuntimeModes.Preview) return new PreviewLoggingConfigurator(logLevel);
            else return new CoordinatorLoggingConfigurator(logLevel);
        }

        protected void Configure(Option<LogLevel> logLevel, string logFullPath)
        {
            var config = new LoggingConfiguration();
            var fileTarget = new FileTarget(LogTarget)
            {
                FileName = logFullPath,
                ArchiveFileName = logFullPath + ".{#}",
                ArchiveNumbering = ArchiveNumberingMode.Rolling,
                Layout = "[${longdate}][${threadid}][${level:uppercase=true}][${logger}] ${message} ${exception:format=toString}",
                Encoding = Encoding.UTF8,
                ArchiveAboveSize = ArchiveMaxSizeInBytes,
                MaxArchiveFiles = MaxArchivedFiles
            };
            // An empty option falls back to Debug, and Off as the upper bound lets every level
            // from the minimum upward reach the file.
            config.AddRule(logLevel.ValueOr(LogLevel.Debug), LogLevel.Off, fileTarget);
            LogManager.Configuration = config;
        }

        protected void ChangeLogLevel(LogLevel logLevel)
        {
            // Only the first rule is changed, and if no rule exists the call does nothing.
            LogManager.Configuration.LoggingRules.FirstAsOption().Do(rule => rule.SetLoggingLevels(logLevel, LogLevel.Off));
        }

        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            //to be overwritten by specific logging configurator
        }
        #endregion
    }
}
