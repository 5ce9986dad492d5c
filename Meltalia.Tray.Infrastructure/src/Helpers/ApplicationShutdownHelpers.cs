/*
 * Writes an Info log entry, then asks the current WPF Application to shut down, so the entry is
 * logged before shutdown begins.
 */
namespace Meltalia.Tray.Infrastructure.Helpers
{
    using System.Windows;
    using NLog;

    public static class ApplicationShutdownHelpers
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        public static void ShutdownApplication()
        {
            log.Info("Shutting down application");
            Application.Current.Shutdown();
        }
    }
}
