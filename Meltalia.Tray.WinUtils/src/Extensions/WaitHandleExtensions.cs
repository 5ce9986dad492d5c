/*
 * Runs an action on a thread-pool thread when a wait handle is signalled.
 */
namespace Meltalia.Tray.WinUtils.Extensions
{
    using System;
    using System.Reactive.Disposables;
    using System.Threading;

    public static class WaitHandleExtensions
    {
        public static IDisposable CallbackWhenSignalled(this WaitHandle waitObject, Action action)
        {
            // An infinite timeout with executeOnlyOnce set means the action runs at most once;
            // disposing the result unregisters the wait.
            var registeredWait = ThreadPool.RegisterWaitForSingleObject(waitObject, (s, t) => action(), null, Timeout.Infinite, true);
            return Disposable.Create(() => registeredWait.Unregister(null));
        }
    }
}
