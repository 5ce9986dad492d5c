using System.Reactive.Concurrency;

namespace Meltalia.Tray.Utils.Schedulers.Markers
{
    /// <summary>
    /// The scheduler of the thread pool.
    /// </summary>
    public interface IThreadPoolScheduler : IScheduler
    {
    }
}
