using System.Reactive.Concurrency;

namespace Meltalia.Tray.Utils.Schedulers.Markers
{
    /// <summary>
    /// The scheduler of the UI thread.
    /// </summary>
    public interface IDispatcherScheduler : IScheduler
    {
    }
}
