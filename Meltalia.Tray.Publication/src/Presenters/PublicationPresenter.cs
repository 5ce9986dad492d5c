/*
 * Builds the tray's publication presenter: it wraps its collaborators into a
 * PublicationPresenterOperations object, creates the publication flow from those operations and
 * the feed, and wires the two together. Views coming out of the operations become CurrentView,
 * which adds or replaces them in the question region. Answers coming out of the operations are
 * forwarded to the flow's answer trigger. The operations must exist before the flow, and the flow
 * before the subscriptions that feed it.
 */
using System;
using System.Reactive.Disposables;
using NLog;
using Autofac;
using Meltalia.Tray.Domain.Customization;
using Meltalia.Tray.Domain.Feeds;
using Meltalia.Tray.Domain.Services.Interfaces;
using Meltalia.Tray.Infrastructure.Services;
using Meltalia.Tray.Utils.Schedulers.Markers;
using Meltalia.Tray.Domain.Flow;
using Meltalia.Tray.Publication.Startables;
using Meltalia.Tray.Publication.ViewModels;
using Meltalia.Tray.Publication.Views;
using Meltalia.Tray.Utils;
using Meltalia.Tray.Utils.Autofac;
using Meltalia.Tray.Utils.Options;
using Meltalia.Tray.Publication.Services.Interfaces;
using Meltalia.Tray.Domain.Branding;

namespace Meltalia.Tray.Publication.Presenters
{
    /// <summary>
    /// Registered as a singleton startable; Start does no work.
    /// </summary>
    [RegisterAs(typeof(IStartable), IsSingleton = true)]
    class PublicationPresenter : IStartable, IDisposable
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        private readonly IQuestionRegionHandler questionRegionHandler;
        /// <summary>
        /// Owned by this presenter and disposed with it; it supplies the view and answer streams
        /// the constructor subscribes to.
        /// </summary>
        private readonly PublicationPresenterOperations ops;
        private readonly IPublicationFlow flow;
        /// <summary>
        /// Holds both stream subscriptions so that a single Dispose call ends them together.
        /// </summary>
        private readonly CompositeDisposable subscriptions;

        /// <summary>
        /// Creates the publication flow and hands it the views and answers of the operations.
        /// </summary>
        public PublicationPresenter(IQuestionRegionHandler questionRegionHandler,
                                    IUserNameProvider userNameProvider,
                                    IPublicationsFeed feed,
                                    ITrayIcon trayIcon,
                                    IUrlOpener urlOpener,
                                    ITranslatableResourcesProvider translatableResourcesProvider,
                                    IBrandingProvider brandingProvider,
                                    ICustomizationProvider customizationProvider,
                                    IThreadPoolScheduler threadPoolScheduler,
                                    IDispatcherScheduler dispatcherScheduler)
        {
            this.questionRegionHandler = questionRegionHandler;

            // Question views are built by a factory, so each call gets a new instance, while the
            // final message view is created once here and reused. ActivateQuestionsView is passed
            // in as a callback for the operations to call.
            ops = new PublicationPresenterOperations(() => new QuestionView(),
                                                     () => userNameProvider.UserName,
                                                     new FinalMessageView(),
                                                     feed.OnNextResponse,
                                                     trayIcon.ClosePopup,
                                                     trayIcon.TrayPopupClosed,
                                                     urlOpener.OpenUrl,
                                                     ActivateQuestionsView,
                                                     translatableResourcesProvider,
                                                     brandingProvider,
                                                     customizationProvider);
            // The flow depends on ops, so it can only be created after ops is fully constructed.
            flow = PublicationFlowFactory.CreateFlow(ops, feed, threadPoolScheduler, dispatcherScheduler);

            // These subscriptions are made after the flow exists, because answers are pushed
            // straight into flow.Triggers.
            subscriptions = new CompositeDisposable
            {
                ops.CurrentViewObservable.Subscribe(v => CurrentView = v),
                ops.ResponseAnswersObservable.Subscribe(flow.Triggers.TriggerAnswer)
            };

            // A delegate is registered instead of a value, so the region reads CurrentView at the
            // time it asks rather than holding the view from construction.
            questionRegionHandler.RegisterViewWithRegion(() => CurrentView);
        }

        private object currentView;

        private object CurrentView
        {
            get
            {
                return currentView;
            }
            // Setting the same instance does nothing. Otherwise, when the previous view was a
            // QuestionView it is replaced in the region; in every other case the new view is
            // added.
            set
            {
                if (object.ReferenceEquals(currentView, value))
                {
                    return;
                }

                // Captured before the assignment because the replace call needs the outgoing view.
                var existingView = currentView.As<QuestionView>();

                currentView = value;

                // For example, when a QuestionView is followed by the final message view, the
                // question view is replaced. When two different final message views arrive in a
                // row, the second one is added.
                existingView.WhenHasValue(existing => questionRegionHandler.ReplaceViewInRegion(currentView, existing))
                    .WhenEmpty(() => questionRegionHandler.AddViewToRegion(currentView));
            }
        }

        public void Start()
        {
            // Intentionally left empty
        }

        public void Dispose()
        {
            // Subscriptions are ended before ops is disposed, so no view or answer handler runs
            // against disposed operations.
            subscriptions.Dispose();
            ops.Dispose();
        }

        private void ActivateQuestionsView()
        {
            log.Debug("Activating message view");
            // Invoked by the operations through the callback given in the constructor.
            questionRegionHandler.ActivateRegion();
        }
    }
}
