using Microsoft.Win32;
using Meltalia.Tray.Utils.Options;
using NLog;
using System;
using System.IO;
using System.Security;

namespace Meltalia.Tray.Utils.Registry
{
    /// <summary>
    /// Helpers to standardize access to registry keys for the agent.
    /// </summary>
    public static class RegistryKeyAccess
    {
        /// <summary>
        /// Create/open the Meltalia CurrentUser registry key for the tray.
        /// </summary>
        /// <returns>The <see cref="RegistryKey"/> if the key can be created or opened.</returns>
        public static Option<RegistryKey> CreateOrOpenCurrentUserTrayKey()
        {
            // CreateSubKey creates every missing level and opens the last one with write access;
            // given the whole path, it opens no intermediate key that would be left undisposed.
            // The caller owns the returned key and should dispose it.
            try
            {
                return Microsoft.Win32.Registry.CurrentUser
                    .CreateSubKey(@"Software\Meltalia\ValroDor")
                    .AsOption();
            }
            catch (SecurityException e)
            {
                LogKeyAccessException(e);
            }
            catch (UnauthorizedAccessException e)
            {
                LogKeyAccessException(e);
            }
            catch (IOException e)
            {
                LogKeyAccessException(e);
            }

            // Any of the three caught failures ends here as an empty option. Other exception types
            // propagate to the caller.
            return Option.Empty<RegistryKey>();
        }

        /// <summary>
        /// Open the Meltalia Coordinator (driver) registry key for the LocalMachine.
        /// </summary>
        /// <returns>The <see cref="RegistryKey"/> if the key can be opened.</returns>
        public static Option<RegistryKey> OpenCoordinatorKey()
        {
            try
            {
                // OpenSubKey with only a name opens read-only and never creates anything. A
                // missing level yields null instead of throwing.
                return Microsoft.Win32.Registry.LocalMachine
                    .OpenSubKey(@"System\CurrentControlSet\Services\calvovio\params")
                    .AsOption();
            }
            catch (SecurityException e)
            {
                LogKeyAccessException(e);
            }

            return Option.Empty<RegistryKey>();
        }

        /// <summary>
        /// Open the Meltalia LocalMachine registry key for the tray.
        /// </summary>
        /// <returns>The <see cref="RegistryKey"/> if the key can be opened.</returns>
        public static Option<RegistryKey> OpenLocalMachineTrayKey()
        {
            try
            {
                // This key is read-only like the coordinator key. Storing or deleting values
                // through it fails, and the helpers below only log that failure.
                return Microsoft.Win32.Registry.LocalMachine
                    .OpenSubKey(@"System\Meltalia\ValroDor")
                    .AsOption();
            }
            catch (SecurityException e)
            {
                LogKeyAccessException(e);
            }
            catch (UnauthorizedAccessException e)
            {
                LogKeyAccessException(e);
            }
            catch (IOException e)
            {
                LogKeyAccessException(e);
            }

            return Option.Empty<RegistryKey>();
        }

        /// <summary>
        /// Create/open the Meltalia ClassesRoot registry key for the tray.
        /// </summary>
        /// <returns>The <see cref="RegistryKey"/> if the key can be created or opened.</returns>
        public static Option<RegistryKey> CreateOrOpenClassesRootApplicationsTrayKey()
        {
            try
            {
                // Same create-or-open rules as the CurrentUser key, so the key comes back with
                // write access.
                return Microsoft.Win32.Registry.ClassesRoot
                    .CreateSubKey(@"Applications\valrodor.exe")
                    .AsOption();
            }
            catch (SecurityException e)
            {
                LogKeyAccessException(e);
            }
            catch (UnauthorizedAccessException e)
            {
                LogKeyAccessException(e);
            }
            catch (IOException e)
            {
                LogKeyAccessException(e);
            }

            return Option.Empty<RegistryKey>();
        }

        /// <summary>
        /// Retrieve an optional value with the given identifier from a registry key.
        /// </summary>
        public static Option<T> GetOptionalValue<T>(this RegistryKey key, string id)
        {
            try
            {
                // An absent value makes GetValue return null, which becomes an empty option. The
                // cast is an unboxing, so T must match the stored kind exactly. A QWord comes back
                // as long and a DWord as int. Asking for long on a DWord ends in
                // InvalidCastException, which is logged and gives an empty option.
                return key.GetValue(id).AsOption()
                    .Select(v => (T)v);
            }
            catch (InvalidCastException e)
            {
                log.Error(e, "Incorrect value type");
            }
            catch (SecurityException e)
            {
                log.Error(e, "Failed to retrieve value due to security");
            }
            catch (IOException e)
            {
                log.Error(e, "Failed to retrieve value due to io failure");
            }
            catch (UnauthorizedAccessException e)
            {
                log.Error(e, "Failed to retrieve value due to unauthorized access");
            }

            return Option.Empty<T>();
        }

        /// <summary>
        /// Delete an optional value and its identifier from a registry key.
        /// </summary>
        public static void DeleteOptionalValue(this RegistryKey key, string id)
        {
            try
            {
                // DeleteValue throws ArgumentException when the name is absent, so deleting a
                // missing value only logs a warning.
                key.DeleteValue(id);
            }
            catch (ArgumentException e)
            {
                log.Warn(e, "Tried to delete absent value with id {id}", id);
            }
            catch (ObjectDisposedException e)
            {
                log.Warn(e, "Registry key is closed, could not delete");
            }
            catch (SecurityException e)
            {
                log.Warn(e, "Failed to delete key due to security");
            }
            catch (UnauthorizedAccessException e)
            {
                log.Warn(e, "Failed to delete key due to unauthorized access");
            }
        }

        /// <summary>
        /// Store a <see cref="long"/> value and its identifier to a registry key.
        /// </summary>
        public static void StoreLongValue(this RegistryKey key, string id, long value)
        {
            try
            {
                // QWord keeps all 64 bits. Read it back with GetOptionalValue<long>, because an
                // int request would fail the unboxing cast.
                key.SetValue(id, value, RegistryValueKind.QWord);
            }
            catch (UnauthorizedAccessException e)
            {
                log.Error(e, "Failed to store value due to unauthorized access");
            }
            catch (SecurityException e)
            {
                log.Error(e, "Failed to store value due to security");
            }
            catch (IOException e)
            {
                log.Error(e, "Failed to store value due to io exception");
            }
        }

        private static void LogKeyAccessException(Exception exception) =>
            log.Error(exception, "Failed to access registry store key, ignoring all further requests");

        private static readonly Logger log = LogManager.GetCurrentClassLogger();
    }
}
