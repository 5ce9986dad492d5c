using Meltalia.Tray.Utils.Options;
using NLog;

namespace Meltalia.Tray.Services
{
    internal class CoordinatorLoggingConfigurator : LoggingConfigurator
    {
        /// <summary>
        /// Expanded by NLog like the preview path, so the file follows the current user's temp
        /// folder.
        /// </summary>
        private const string logFullPath = "${environment:TEMP}/valrodor.log";

        public CoordinatorLoggingConfigurator(Option<LogLevel> logLevel)
        {
            Configure(logLevel, logFullPath);
        }
    }
}
