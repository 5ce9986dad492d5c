/*
 * Sets up logging at the given optional level, writing to a file whose path NLog resolves from the
 * TEMP environment variable.
 */
using Meltalia.Tray.Utils.Options;
using NLog;

namespace Meltalia.Tray.Services
{
    internal class PreviewLoggingConfigurator : LoggingConfigurator
    {
        private const string logFullPath = "${environment:TEMP}/valrodor.preview.log";

        public PreviewLoggingConfigurator(Option<LogLevel> logLevel)
        {
            Configure(logLevel, logFullPath);
        }
    }
}
