/*
 * Wraps any IScheduler under both marker interfaces; Now and all three Schedule overloads forward
 * unchanged to the wrapped scheduler.
 */
using System;
using System.Reactive.Concurrency;
using Meltalia.Tray.Utils.Schedulers.Markers;

namespace Meltalia.Tray.Utils.Schedulers
{
    /// <summary>
    /// Gives a scheduler one of the marker types so that it can be injected by its role.
    /// </summary>
    public class SchedulerAdapter : IDispatcherScheduler, IThreadPoolScheduler
    {
        private readonly IScheduler scheduler;

        /// <summary>
        /// The same class serves either role, and the role an instance plays depends only on the
        /// scheduler passed in here.
        /// </summary>
        public SchedulerAdapter(IScheduler scheduler)
        {
            this.scheduler = scheduler;
        }

        /// <summary>
        /// The time comes from the wrapped scheduler, so a virtual-time scheduler keeps its own
        /// clock.
        /// </summary>
        public DateTimeOffset Now => scheduler.Now;

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action) =>
            scheduler.Schedule(state, action);

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action) =>
            scheduler.Schedule(state, dueTime, action);

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action) =>
            scheduler.Schedule(state, dueTime, action);
    }
}
