/*
 * Base view model that raises PropertyChanged from a property expression, runs work on the
 * injected dispatcher scheduler and gives subclasses the Dispose(bool) hook.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reactive.Concurrency;
using Meltalia.Tray.Utils.Schedulers.Markers;

namespace Meltalia.Tray.Utils
{
    public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Dispatch throws away the handle that Schedule returns, so a dispatched action cannot be
        /// cancelled.
        /// </summary>
        private readonly IDispatcherScheduler dispatcher;

        protected ViewModelBase(IDispatcherScheduler dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        /// <summary>
        /// NotifyChanged(() =&gt; Title) raises this event with "Title". An expression whose body
        /// is not a member access fails the cast and throws.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises <see cref="PropertyChanged"/> for the property the expression names.
        /// </summary>
        protected void NotifyChanged<T>(Expression<Func<T>> property) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));

        /// <summary>
        /// Runs the action on the dispatcher.
        /// </summary>
        protected void Dispatch(Action action) => dispatcher.Schedule(action);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Does nothing here; subclasses override it to release their resources, and Dispose calls
        /// it with true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
