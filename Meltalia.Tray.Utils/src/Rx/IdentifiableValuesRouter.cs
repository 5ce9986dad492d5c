/*
 * SubscribeTo registers an observer under its id only once it is subscribed. OnNext takes the
 * whole list for the value's id out under the lock and delivers the value outside the lock. One
 * value therefore serves every current waiter, and a later value with the same id reaches only
 * waiters registered after it. Nothing is buffered: a value that arrives before its waiter is lost
 * to that waiter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Meltalia.Tray.Utils.Rx
{
    /// <summary>
    /// Hands each value to whoever waits for its id. Each waiter gets one value and completes; values nobody
    /// waits for go to <see cref="ValuesWithoutSubscribers"/>.
    /// </summary>
    public class IdentifiableValuesRouter<T>
    {
        private readonly object gate = new object();
        private readonly Dictionary<string, List<IObserver<T>>> subscribers = new Dictionary<string, List<IObserver<T>>>();
        private readonly Subject<T> valuesWithoutSubscribers = new Subject<T>();

        public IObservable<T> ValuesWithoutSubscribers => valuesWithoutSubscribers.AsObservable();

        public IObservable<T> SubscribeTo(string id) =>
            Observable.Create<T>(observer =>
            {
                lock (gate)
                {
                    if (!subscribers.TryGetValue(id, out var observers))
                    {
                        subscribers[id] = observers = new List<IObserver<T>>();
                    }
                    observers.Add(observer);
                }
                // After delivery the id's list is already gone, so the dispose that follows
                // completion finds nothing to remove.
                return Disposable.Create(() => Remove(id, observer));
            });

        public void OnNext(T value, Func<T, string> idSelector)
        {
            var id = idSelector(value);
            List<IObserver<T>> observers = null;
            lock (gate)
            {
                // A null id never matches, so such values always go to ValuesWithoutSubscribers.
                if (id != null && subscribers.TryGetValue(id, out observers))
                {
                    subscribers.Remove(id);
                }
            }

            if (observers == null)
            {
                valuesWithoutSubscribers.OnNext(value);
                return;
            }

            // Observers are called outside the lock, so other threads can subscribe or unsubscribe
            // while they run.
            foreach (var observer in observers.ToList())
            {
                observer.OnNext(value);
                observer.OnCompleted();
            }
        }

        private void Remove(string id, IObserver<T> observer)
        {
            lock (gate)
            {
                // The id's entry is dropped once its last waiter leaves, so an unwatched id keeps
                // no empty list.
                if (subscribers.TryGetValue(id, out var observers) && observers.Remove(observer) && observers.Count == 0)
                {
                    subscribers.Remove(id);
                }
            }
        }
    }
}
