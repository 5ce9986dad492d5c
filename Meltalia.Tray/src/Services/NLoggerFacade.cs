/*
 * Maps each logging category to the NLog method of the same level, with Exception written as
 * Error.
 */
using Microsoft.Practices.Composite.Logging;
using NLog;

namespace Meltalia.Tray.Services
{
    /// <summary>
    /// Hands the bootstrapper's log entries to NLog; the priority is not used.
    /// </summary>
    internal class NLoggerFacade : ILoggerFacade
    {
        private readonly Logger logger;

        public NLoggerFacade(Logger logger)
        {
            this.logger = logger;
        }

        public void Log(string message, Category category, Priority priority)
        {
            // A category outside these four writes nothing, because the switch has no default.
            switch (category)
            {
                case Category.Debug: logger.Debug(message); break;
                case Category.Info: logger.Info(message); break;
                case Category.Warn: logger.Warn(message); break;
                case Category.Exception: logger.Error(message); break;
            }
        }
    }
}
