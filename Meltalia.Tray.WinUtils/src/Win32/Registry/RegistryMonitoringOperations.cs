/*
 * Turns registry change notifications into an Rx stream. Each subscription opens its own key
 * handle, then repeatedly arms a one-shot RegNotifyChangeKeyValue registration tied to a fresh
 * event. It waits for that event on the thread pool, emits one Unit and re-arms. Unsubscribing
 * ends the repetition and closes the key handle.
 */
namespace Meltalia.Tray.WinUtils.Win32.Registry
{
    using System;
    using System.ComponentModel;
    using System.Reactive;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;
    using System.Reactive.Concurrency;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Threading;
    using Meltalia.Tray.WinUtils.Extensions;

    public class RegistryMonitoringOperations
    {
        /// <summary>
        /// Values match the Win32 REG_NOTIFY_CHANGE_* flags (name, attributes, last set, security)
        /// and can be combined.
        /// </summary>
        [Flags]
        public enum RegChangeNotifyFilter
        {
            Key = 1,
            Attribute = 2,
            Value = 4,
            Security = 8
        }

        /// <summary>
        /// Access rights requested when opening the key; KeyNotify is the one that
        /// RegNotifyChangeKeyValue needs.
        /// </summary>
        private const int KeyQueryValue = 0x0001;
        private const int KeyNotify = 0x0010;
        private const int StandardRightsRead = 0x00020000;

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern int RegOpenKeyEx(
            int hKey,
            string subKey,
            uint options,
            int samDesired,
            out IntPtr phkResult);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern int RegNotifyChangeKeyValue(
            IntPtr hKey,
            bool bWatchSubtree,
            RegChangeNotifyFilter dwNotifyFilter,
            IntPtr hEvent,
            bool fAsynchronous);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern int RegCloseKey(
            IntPtr hKey);

        /// <returns>
        /// Observable that emits a notification when the value changes in the regitry, the observable will repeat indefinitevely.
        /// To stop repeating it is necessary to unsubscribe.
        /// Unsubscribing will also close the registry interal handle.
        /// </returns>
        /// <exception cref="Win32Exception">
        /// The RegOpenKeyEx method fails or RegNotifyChangeKeyValue fails the registration.
        /// </exception>
        /// <param name="hive">Indicates the partition of the registry to monitor.</param>
        /// <param name="subKey">sub key to monitor.</param>
        /// <param name="filter">filter for changes.</param>
        /// <param name="registrationScheduler">The scheduler where the registration for the registry notification will run.</param>
        public static IObservable<Unit> CreateKeyValuesChangedObservable(
            Microsoft.Win32.RegistryHive hive,
            string subKey,
            RegChangeNotifyFilter filter,
            IScheduler registrationScheduler)
        {
            return Observable.Create<Unit>(obs =>
            {
                try
                {
                    // A failure to open the key is reported through OnError instead of being
                    // thrown from Subscribe.
                    var key = OpenKey(hive, subKey);
                    // Disposing this ends the notification subscription and closes the key handle
                    // opened above.
                    return new CompositeDisposable(
                        CreateKeyValuesChangedObservable(key, filter)
                        .SubscribeOn(registrationScheduler).Subscribe(obs),
                        Disposable.Create(() => { RegCloseKey(key); }));
                }
                catch (Win32Exception e)
                {
                    obs.OnError(e);
                    return Disposable.Empty;
                }
            });
        }

        private static IObservable<Unit> CreateKeyValuesChangedObservable(IntPtr key, RegChangeNotifyFilter filter)
        {
            // Each signalled round emits once and completes, and Repeat then resubscribes,
            // creating a new event and a new registration, since an asynchronous registration
            // signals only once.
            return Observable.Repeat(
                       Observable.Create<Unit>(obs =>
            {
                var handle = new AutoResetEvent(false);
                // Watches the whole subtree and returns at once, signalling the event on the next
                // matching change.
                var res = RegNotifyChangeKeyValue(
                    key,
                    true,
                    filter,
                    handle.SafeWaitHandle.DangerousGetHandle(),
                    true);
                // A failed registration errors the stream, which Repeat does not retry, so the
                // error reaches the outer subscriber.
                if (res != 0)
                {
                    obs.OnError(new Win32Exception(res));
                }

                // Disposing a round closes its event and unregisters its wait.
                return new CompositeDisposable(
                    handle,
                    handle.CallbackWhenSignalled(() =>
                    {
                        obs.OnNext(Unit.Default);
                        obs.OnCompleted();
                    }));
            }));
        }

        /// <summary>
        /// Opens the key with query and notify rights; RegistryHive values are the predefined root
        /// key handles, so they pass straight to RegOpenKeyEx. A nonzero result is a Win32 error
        /// code and becomes a Win32Exception, and the returned handle must be closed with
        /// RegCloseKey.
        /// </summary>
        private static IntPtr OpenKey(Microsoft.Win32.RegistryHive hive, string subKey)
        {
            IntPtr keyHandle;
            var result = RegOpenKeyEx(
                (int)hive,
                subKey,
                0,
                KeyQueryValue | KeyNotify | StandardRightsRead,
                out keyHandle);
            if (result != 0)
            {
                throw new Win32Exception(result);
            }

            return keyHandle;
        }
    }
}
