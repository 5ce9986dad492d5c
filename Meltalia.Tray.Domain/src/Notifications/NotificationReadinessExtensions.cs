/*
 * Holds back each item of a stream until the user is judged available for notifications, and never
 * drops items. Availability comes from periodically sampling a caller-supplied check on the given
 * scheduler. Each item waits on its own for an Available value and is then passed on once.
 */
namespace Meltalia.Tray.Domain.Notifications {
  using System;
  using Meltalia.Tray.Utils.Availability;
  using NLog;
  using System.Reactive.Concurrency;
  using System.Reactive.Disposables;
  using System.Reactive.Linq;
  using System.Reactive.Subjects;

  public static class NotificationReadinessExtensions {
    private static readonly Logger log = LogManager.GetCurrentClassLogger();

    internal static readonly TimeSpan AvailabilitySamplingPeriod = TimeSpan.FromSeconds(5);
    /// <summary>
    /// The debug message treats Available as lasting threshold × period, here 2 × 5 = 10 seconds.
    /// </summary>
    internal const int ContinuousAvailabilitySamplesThreshold = 2;

    public static IObservable<T> DelayUntilUserReadyForNotifications<T>(this IObservable<T> observable, Func<bool> isUserAcceptsNotifications, IScheduler availabilityPollingScheduler) {
      return Observable.Create<T>(obs => {
        // The sample ignores its TimeSpan argument. Replay(1) keeps the latest availability, so an
        // item that arrives while the user is already Available is released at once instead of
        // waiting for the next change.
        var userAvailability = CreateUserAvailabilityObservable(_ => isUserAcceptsNotifications(), availabilityPollingScheduler)
                             .Replay(1);
        var delayedObservable = observable.SelectMany(n => userAvailability.Where(a => a == UserAvailability.Available).Take(1).Select(_ => n))
                                          .Subscribe(obs);
        // Connect runs after the delayed subscription is attached, so sampling starts only once
        // there is a subscriber; disposing the result stops both.
        return new CompositeDisposable(delayedObservable, userAvailability.Connect());
      });
    }

    private static IObservable<UserAvailability> CreateUserAvailabilityObservable(Func<TimeSpan, bool> isAvailableSample, IScheduler scheduler) {
      return UserAvailabilityOperations.CreateUserAvailabilityPeriodsObservable(AvailabilitySamplingPeriod, ContinuousAvailabilitySamplesThreshold, isAvailableSample, scheduler)
                                       .Do(availability => log.Debug($"User now considered {availability} {(availability == UserAvailability.Available ? $"(consistently for {ContinuousAvailabilitySamplesThreshold * AvailabilitySamplingPeriod.Seconds} seconds)" : $"(has been so in the past {AvailabilitySamplingPeriod.TotalSeconds} seconds)")}"));
    }
  }
}
