/*
 * Shared base for tray front ends that turns publication feed events into an enabled or disabled
 * tray look and exposes popup opened and closed signals. Subclasses supply the concrete display
 * through the abstract members. They report popup changes by calling OnNextTrayPopupOpened and
 * OnNextTrayPopupClosed, which push into private subjects that also keep IsPopupOpen in step.
 * State changes coming from the feed are observed on the dispatcher, so the SetToEnabled and
 * SetToDisabled calls made by SetState run on the UI scheduler.
 */
using System;
using System.Drawing;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Meltalia.Tray.Domain.Branding;
using Meltalia.Tray.Domain.Feeds;
using Meltalia.Tray.Infrastructure.Services;
using Meltalia.Tray.Utils.Schedulers.Markers;
using Meltalia.Tray.ViewModels;
using NLog;

namespace Meltalia.Tray.Services
{
    internal abstract class TrayController : ITrayIcon
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();
        private readonly Subject<Unit> trayPopupClosed;
        private readonly Subject<Unit> trayPopupOpened;
        private readonly TrayPopupViewModel trayPopupViewModel;

        public abstract bool IsBalloonOpen { get; }

        public abstract void ShowPopup();
        public abstract void ClosePopup();
        public abstract void ShowBalloon(string automationId, string header, string message, string action1Text, string action2Text,
            Action onBalloonActivated, Action onAction1, Action onAction2, Action onClose, int duration, Icon notificationIcon = null);

        protected abstract void SetToEnabled();
        protected abstract void SetToDisabled();

        protected TrayController(IDispatcherScheduler dispatcher, IBrandingProvider brandingProvider, IPublicationsFeed publicationsFeed)
        {
            trayPopupClosed = new Subject<Unit>();
            trayPopupOpened = new Subject<Unit>();

            // A selected publication switches the tray to its enabled look and a finished one
            // switches it back to disabled. ObserveOn keeps these UI changes on the dispatcher
            // thread.
            publicationsFeed.PublicationSelectedObservable.ObserveOn(dispatcher).Subscribe(_ => SetState(true));
            publicationsFeed.PublicationFinishedObservable.ObserveOn(dispatcher).Subscribe(_ => SetState(false));
            // IsPopupOpen is updated inside the pipeline, so every event pushed through the
            // subject changes it whether or not any other code subscribes.
            trayPopupOpened.Do(_ => IsPopupOpen = true)
                .Subscribe(_ => log.Debug("Tray popup opened"));
            trayPopupClosed.Do(_ => IsPopupOpen = false)
                .Subscribe(_ => log.Debug("Tray popup closed"));

            trayPopupViewModel = new TrayPopupViewModel(brandingProvider, dispatcher);
        }

        protected TrayPopupViewModel TrayPopupViewModel
        {
            get { return trayPopupViewModel; }
        }

        public IObservable<Unit> TrayPopupOpened
        {
            get { return trayPopupOpened; }
        }

        public IObservable<Unit> TrayPopupClosed
        {
            get { return trayPopupClosed; }
        }

        /// <summary>
        /// The protected setter lets subclasses seed the value from their view when it is attached;
        /// after that, the subject pipelines keep it current.
        /// </summary>
        public bool IsPopupOpen { get; protected set; }

        /// <summary>
        /// Called only from the feed subscriptions, so it runs on the dispatcher.
        /// </summary>
        private void SetState(bool enabled)
        {
            log.Debug("Set Tray state to: " + (enabled ? "Enabled" : "Disabled"));
            if (enabled)
                SetToEnabled();
            else
                SetToDisabled();
        }

        protected void OnNextTrayPopupClosed()
        {
            trayPopupClosed.OnNext(Unit.Default);
        }

        protected void OnNextTrayPopupOpened()
        {
            trayPopupOpened.OnNext(Unit.Default);
        }
    }
}
