/*
 * Turns a publication notification into either a tray balloon or a direct popup, and sends the
 * user's reaction through four Rx subjects: notified, opened, postponed and declined. The
 * constructor wires logging and action subscribers onto these subjects, all held in one
 * CompositeDisposable so Dispose detaches them together. Notify refuses while a popup or balloon
 * is open; otherwise it marks the publication selected and emits notified. The first balloon's
 * callbacks either emit opened or show a second balloon, whose callbacks emit postponed or
 * declined. Each subject's action subscriber reports back through the popup activator and the
 * publications feed.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using Meltalia.Tray.Domain.FeatureToggles;
using Meltalia.Tray.Domain.Feeds;
using Meltalia.Tray.Domain.Notifications;
using Meltalia.Tray.Domain.Services.Interfaces;
using Meltalia.Tray.Infrastructure.Services;
using Meltalia.Tray.Utils.Autofac;
using Meltalia.Tray.Utils.Extensions;
using Meltalia.Tray.WinUtils.Extensions;
using NLog;

namespace Meltalia.Tray.Services
{
  [RegisterAs(typeof(INotifier), typeof(TaskbarIconNotifier), IsSingleton = true)]
  internal class TaskbarIconNotifier : INotifier, IDisposable
  {
    /// <summary>
    /// Balloon ids passed to ShowBalloon: the first for the initial prompt, the second for the
    /// follow-up asking when to remind.
    /// </summary>
    private const string FirstNotificationId = "Notification1";
    private const string SecondNotificationId = "Notification2";
    /// <summary>
    /// Null, so the follow-up balloon gets a heading and two button labels but no message text.
    /// </summary>
    private const string SecondNotificationMessage = null;

    /// <summary>
    /// Holds every subscription made in the constructor; disposing it detaches all logging and
    /// action handlers at once.
    /// </summary>
    private readonly CompositeDisposable compositeDisposable = new CompositeDisposable();

    /// <summary>
    /// Emitting on any of the four subjects runs both its log subscriber and its action subscriber;
    /// balloon callbacks reach the activator and feed only through them.
    /// </summary>
    private readonly Subject<Domain.Publications.Publication> declinedSubject =
      new Subject<Domain.Publications.Publication>();

    private readonly Subject<Domain.Publications.Publication> notifiedSubject =
      new Subject<Domain.Publications.Publication>();

    private readonly Subject<Domain.Publications.Publication> openedSubject =
      new Subject<Domain.Publications.Publication>();

    private readonly Subject<Domain.Publications.Publication> postponedSubject =
      new Subject<Domain.Publications.Publication>();

    /// <summary>
    /// Passed to ToIcon as the minimum size for a custom notification image.
    /// </summary>
    private readonly System.Drawing.Size minCustomIconSize = new System.Drawing.Size(64, 64);
    private readonly IPopupActivator activator;
    private readonly IPublicationsFeed publicationsFeed;
    private readonly IFeatureToggles featureToggles;
    private readonly ITranslatableResourcesProvider translatableResourcesProvider;

    private readonly ITrayIcon trayIcon;
    private static readonly Logger log = LogManager.GetCurrentClassLogger();

    public TaskbarIconNotifier(
      ITrayIcon trayIcon, IPopupActivator activator, ITranslatableResourcesProvider translatableResourcesProvider,
      IPublicationsFeed publicationsFeed, IFeatureToggles featureToggles)
    {
      this.trayIcon = trayIcon;
      this.activator = activator;
      this.translatableResourcesProvider = translatableResourcesProvider;
      this.publicationsFeed = publicationsFeed;
      this.featureToggles = featureToggles;

      // Both must run before any Notify call, since a Subject does not replay events to observers
      // that subscribe later.
      SubscribeForLog();
      SubscribeForActions();
    }

    public void Dispose()
    {
      compositeDisposable.Dispose();
    }

    /// <summary>
    /// Returns false with no side effects when a popup or balloon is already showing; otherwise
    /// returns true after showing a balloon or opening the popup directly.
    /// </summary>
    public bool Notify(PublicationNotification publicationNotification)
    {
      // Do not pop a balloon if a publication popup is currently displayed or if one already exist
      if (trayIcon.IsPopupOpen || trayIcon.IsBalloonOpen)
      {
        log.Debug("Ignoring notification for publication {publication} since popup or notification is currently visible {trayIconVisibility}",
          publicationNotification.Publication, new {trayIcon.IsPopupOpen, trayIcon.IsBalloonOpen});
        return false;
      }

      if (publicationNotification.Notification.Skip
          || featureToggles.Accessibility == AccessibilityFeature.Enabled)
      {
        //If skip activated or accessibility is enabled (the window shows no balloons) directly go to popup display and avoid notification
        publicationsFeed.OnNextSelectedPublication(publicationNotification.Publication);
        // Notified is emitted before opened, so the notified response goes out before the popup is
        // shown and the feed hears OnNextNotificationDisplayed.
        notifiedSubject.OnNext(publicationNotification.Publication);
        openedSubject.OnNext(publicationNotification.Publication);
      }
      else
      {
        var heading = publicationNotification.Notification.Header;
        var message = publicationNotification.Notification.Text;
        var icon = publicationNotification.Notification.Image;
        var duration = publicationNotification.Notification.Duration;
        var languageName = publicationNotification.Notification.LanguageName;

        log.Info("Try notify in {languageName}", languageName);
        // Supplies the button labels for both balloons and the culture logged on the next line.
        var translatableResources = translatableResourcesProvider.GetTranslatableResources(languageName);
        log.Info("Actually notify with {cultureInfo} culture", translatableResources.CultureInfo.ToString());
        
        // Selecting the publication before the balloon appears means the feed already points at it
        // when any callback fires.
        publicationsFeed.OnNextSelectedPublication(publicationNotification.Publication);
        log.Info("Showing notification with message {header}:{message}", heading, message);
        notifiedSubject.OnNext(publicationNotification.Publication);
        // The first two callbacks emit opened; the last two show the follow-up balloon, reusing
        // the same resources and duration.
        trayIcon.ShowBalloon(
          FirstNotificationId, heading, message,
          translatableResources.Show,
          translatableResources.NotNow,
          () =>
          {
            openedSubject.OnNext(publicationNotification.Publication);
          },
          () =>
          {
            openedSubject.OnNext(publicationNotification.Publication);
          },
          () => { ShowSecondBalloon(translatableResources, duration, publicationNotification.Publication); },
          () => { ShowSecondBalloon(translatableResources, duration, publicationNotification.Publication); },
          duration, FormatIcon(icon));
      }

      return true;
    }

    /// <summary>
    /// Debug-level trace of each outcome; these handlers are added before the action subscribers.
    /// </summary>
    private void SubscribeForLog()
    {
      compositeDisposable.Add(
        openedSubject.Subscribe(_ => log.Debug("Notification clicked")));
      compositeDisposable.Add(
        notifiedSubject.Subscribe(_ => log.Debug("Notification displayed")));
      compositeDisposable.Add(
        postponedSubject.Subscribe(_ => log.Debug("Notification postponed")));
      compositeDisposable.Add(
        declinedSubject.Subscribe(_ => log.Debug("Notification declined")));
    }

    private void SubscribeForActions()
    {
      compositeDisposable.Add(
        openedSubject.Subscribe(pub =>
        {
          activator.ShowPopupWithOptionalPublication(pub);
          publicationsFeed.OnNextNotificationDisplayed();
        }));

      // Method groups: each notified or postponed publication is passed unchanged to the
      // activator.
      compositeDisposable.Add(notifiedSubject.Subscribe(activator.SendNotifiedResponse));
      compositeDisposable.Add(postponedSubject.Subscribe(activator.SendPostponedResponse));
      compositeDisposable.Add(declinedSubject.Subscribe(pub =>
      {
        // The feed is told the publication is finished before the declined response is sent.
        publicationsFeed.OnNextPublicationFinished();
        activator.SendDeclinedResponse(pub);
      }));
    }

    /// <summary>
    /// Shows the follow-up prompt with reminder labels and no custom icon; its four callbacks emit
    /// only postponed or declined, never opened.
    /// </summary>
    private void ShowSecondBalloon(
      ITranslatableResources translatableResources, int duration, Domain.Publications.Publication pub)
    {
      // The first choice, "never", declines; the second, "later", a click on the balloon and its
      // timeout postpone.
      trayIcon.ShowBalloon(
        SecondNotificationId, translatableResources.WhenToRemind, SecondNotificationMessage,
        translatableResources.Never,
        translatableResources.Later,
        () => { postponedSubject.OnNext(pub); },
        () => { declinedSubject.OnNext(pub); },
        () => { postponedSubject.OnNext(pub); },
        () => { postponedSubject.OnNext(pub); },
        duration, null);
    }

    /// <summary>
    /// Converts the raw image bytes to an icon. On IconConversionException it logs the error and
    /// returns null, which ShowBalloon then receives as the icon. Any other exception propagates to
    /// Notify.
    /// </summary>
    private System.Drawing.Icon FormatIcon(byte[] icon)
    {
      try
      {
        return icon.ToIcon(minCustomIconSize);
      }
      catch (IconConversionException e)
      {
        log.Error(e, "Failed to format custom notification icon, falling back to default.");
      }

      return null;
    }
  }
}
