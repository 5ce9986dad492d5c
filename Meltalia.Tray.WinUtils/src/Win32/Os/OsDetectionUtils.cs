/*
 * Detects Windows 10 from the ProductName value under the local machine's CurrentVersion registry
 * key. A missing key or value gives false, and so does any of the four caught registry errors,
 * which are also logged.
 */
namespace Meltalia.Tray.WinUtils.Win32.Os
{
    using System;
    using System.IO;
    using System.Security;
    using NLog;

    public static class OsDetectionUtils
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        public static bool IsWindows10()
        {
            try
            {
                using var localKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion");
                // The null-conditional operators turn a missing key or value into false; a
                // non-string value would throw InvalidCastException, which is not among the caught
                // types.
                var productName = (string)localKey?.GetValue("ProductName");
                return productName?.StartsWith("Windows 10") ?? false;
            }
            catch (SecurityException e)
            {
                LogDetectionFailure(e);
            }
            catch (UnauthorizedAccessException e)
            {
                LogDetectionFailure(e);
            }
            catch (ObjectDisposedException e)
            {
                LogDetectionFailure(e);
            }
            catch (IOException e)
            {
                LogDetectionFailure(e);
            }

            return false;
        }

        private static void LogDetectionFailure(Exception exception)
        {
            log.Error(exception, "Failed to determine OS version, falling back on default");
        }
    }
}
