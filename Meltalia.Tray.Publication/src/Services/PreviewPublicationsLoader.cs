/*
 * Runs preview mode. One campaign from the preview content becomes a publication and is shown as a
 * notification, and the application exits once the user has finished with it or when it cannot be
 * loaded. The constructor wires two pipelines: one turns each publication pushed into the subject
 * into a preview notification on the dispatcher, and the other exits when the shutdown observable
 * completes. StartLoadingPublications then builds the publication and pushes it, or reports the
 * failure and exits.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Data.Operations;
using Meltalia.Tray.Data.Services.Interfaces;
using Meltalia.Tray.Domain.Feeds;
using Meltalia.Tray.Domain.Notifications;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Infrastructure.Helpers;
using Meltalia.Tray.Infrastructure.Services;
using Meltalia.Tray.Mapping.Services.Interfaces;
using Meltalia.Tray.Publication.Services.Interfaces;
using Meltalia.Tray.Utils.Autofac;
using Meltalia.Tray.Utils.Extensions;
using Meltalia.Tray.Utils.Helpers;
using Meltalia.Tray.Utils.Schedulers.Markers;
using NLog;
using Unit = System.Reactive.Unit;

namespace Meltalia.Tray.Publication.Services
{
  [RegisterAs(new[] {typeof (IPreviewPublicationsLoader), typeof (IDisposable)}, IsSingleton = true)]
  internal class PreviewPublicationsLoader : IPreviewPublicationsLoader
  {
    // StartLoadingPublications pushes publications here, and the constructor's pipeline turns each
    // one into a notification. A publication pushed after Dispose reaches no subscriber.
    [NotNull]
    private readonly Subject<Domain.Publications.Publication> publicationSubject = new Subject<Domain.Publications.Publication>();

    [NotNull]
    private readonly IModelsMapper mapper;

    [NotNull]
    private readonly IRuntimeSettings runtimeSettings;

    [NotNull]
    private readonly IDtoSerializer serializer;

    [NotNull]
    private readonly IDisposable shutdownSubscription;

    [NotNull]
    private readonly IDisposable publicationSubscription;

    #region Constructors

    public PreviewPublicationsLoader([NotNull] IPublicationsFeed feed, [NotNull] ITrayIcon trayIcon, [NotNull] IModelsMapper mapper,
      [NotNull] IDtoSerializer serializer, [NotNull] IRuntimeSettings runtimeSettings, [NotNull] INotifier notifier,
      [NotNull] IDispatcherScheduler dispatcher)
    {
      this.mapper = mapper;
      this.serializer = serializer;
      this.runtimeSettings = runtimeSettings;
      // Values are ignored here. ShutdownPreview is the completion handler, so the exit happens
      // when the shutdown observable completes after its single value.
      shutdownSubscription = PreviewPublicationsLoaderOperations
        .CreatePreviewShutDownObservable(feed.RespondedPublicationsObservable, trayIcon.TrayPopupClosed)
        .Subscribe(_ => { }, ShutdownPreview);
      // ObserveOn moves notification creation and delivery onto the dispatcher scheduler, whatever
      // thread calls OnNext.
      publicationSubscription = publicationSubject
        .ObserveOn(dispatcher)
        .Select(pub => PublicationNotificationFactories.CreateNotification(pub, NotificationSource.Preview))
        .Do(notification => notifier.Notify(notification))
        .Subscribe();
    }
    #endregion
    #region IPublicationsLoader

    // ShowLoadFailure is given to CreatePublication as its failure callback, and an empty result
    // always ends in HandleLoadFailure. The catch handles exceptions thrown outside that path,
    // such as from deserializing the preview content.
    public void StartLoadingPublications()
    {
      try
      {
        // The preview content is one campaign definition; it gets fake ids and is shown as an
        // investigation, whose answers the feed routes to the responded publications.
        new PubDetails
          {
            Definition = serializer.DeserializeDefinition(runtimeSettings.PreviewContent),
            PublicationUuid = CreateFakeGuid(),
            RequestUuid = CreateFakeGuid()
          }
          .CreatePublication(Domain.Publications.TriggerType.Investigation, mapper.MapPublicationFromDefinitionDto, ShowLoadFailure)
          .WhenHasValue(PublishPublication)
          .WhenEmpty(HandleLoadFailure);
      }
      catch (Exception exception)
      {
        log.Error(exception, "Failed to read preview content: {message}", exception.Message);
        ShowLoadFailure(exception.Message, exception);
        HandleLoadFailure();
      }
    }
    #endregion
    #region IDisposable

    // This stops notifications and the shutdown watch, but the subject itself is not completed.
    public void Dispose()
    {
      publicationSubscription.Dispose();
      shutdownSubscription.Dispose();
    }
    #endregion
    #region Helpers

    private void ShutdownPreview()
    {
      log.Info("Publication preview complete, exiting application");
      ApplicationShutdownHelpers.ShutdownApplication();
    }

    private static string CreateFakeGuid()
    {
      return Guid.NewGuid().ToString();
    }

    // The dialog shows the exception's message, and its caption is the executing assembly's name.
    private void ShowLoadFailure(string message, Exception exception)
    {
      MessageBox.Show("Message preview failed due to invalid message (" + exception.Message + ")", System.Reflection.Assembly.GetExecutingAssembly().GetName().Name,
        MessageBoxButton.OK,
        MessageBoxImage.Error);
    }

    private void PublishPublication(Domain.Publications.Publication pub)
    {
      publicationSubject.OnNext(pub);
    }

    // A load failure always ends the preview by logging the error and then exiting through the
    // same path as a completed preview.
    private void HandleLoadFailure()
    {
      log.Error("Failed to load publication in preview mode");
      ShutdownPreview();
    }

    private static readonly NLog.Logger log = LogManager.GetCurrentClassLogger();
    #endregion
  }
}
