using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Meltalia.Tray.Utils
{
    public static class ObservableExtensions
    {
        /// <summary>
        /// Delay after failure n (counted from 0): 1, 2, 4, 8 ... seconds, never more than <paramref name="max"/>.
        /// </summary>
        public static Func<int, TimeSpan> CreateExponentialBackoffStrategyWithMax(TimeSpan max) =>
            n => TimeSpan.FromSeconds(Math.Min(Math.Pow(2, n), max.TotalSeconds));

        /// <summary>
        /// Resubscribes without end after each error the predicate accepts, waiting strategy(n) after failure n.
        /// Other errors are passed on.
        /// </summary>
        public static IObservable<T> RetryWithBackoffStrategy<T>(this IObservable<T> source, Func<int, TimeSpan> strategy, Func<Exception, bool> retryOnError) =>
            source.RetryWithBackoffStrategy(int.MaxValue, strategy, retryOnError, DefaultScheduler.Instance);

        /// <summary>
        /// Subscribes at most <paramref name="retryCount"/> times in all; the error of the last attempt, or one the
        /// predicate refuses, is passed on.
        /// </summary>
        public static IObservable<T> RetryWithBackoffStrategy<T>(this IObservable<T> source, int retryCount, Func<int, TimeSpan> strategy, Func<Exception, bool> retryOnError, IScheduler scheduler) =>
            source.RetryWhen(errors => errors.SelectMany((e, n) => n + 1 < retryCount && retryOnError(e)
                                                                        ? Observable.Timer(strategy(n), scheduler)
                                                                        : Observable.Throw<long>(e)));

        /// <summary>
        /// Runs the action on an error of the given type; the error still goes on to the subscriber.
        /// </summary>
        public static IObservable<T> DoUponException<T, TException>(this IObservable<T> source, Action<TException> action)
            where TException : Exception =>
            source.Do(_ => { }, e =>
            {
                if (e is TException exception)
                {
                    action(exception);
                }
            });

        public static T CurrentValue<T>(this BehaviorSubject<T> subject) => subject.Value;

        public static IEnumerable<T> GetCustomAttributesOfType<T>(this Type type) =>
            type.GetCustomAttributes(typeof(T), true).OfType<T>();

        public static bool Implements(this Type type, Type iface) => type.GetInterfaces().Contains(iface);
    }
}
