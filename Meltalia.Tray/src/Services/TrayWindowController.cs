/*
 * Accessible tray front end that presents the popup content in a TrayWindow instead of a taskbar
 * popup. The window's visibility is the popup state: showing and hiding run on the dispatcher, and
 * every visibility change is reported through the base class opened and closed signals. Balloons
 * are not shown here. The enabled state sets the window icon to the view model logo, and the
 * disabled state hides the window.
 */
using System;
using System.Drawing;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Windows;
using Meltalia.Tray.Domain.Branding;
using Meltalia.Tray.Domain.Feeds;
using Meltalia.Tray.Infrastructure.Services;
using Meltalia.Tray.Services.Interfaces;
using Meltalia.Tray.Utils.Autofac;
using Meltalia.Tray.Utils.Schedulers.Markers;
using Meltalia.Tray.ViewModels;
using Meltalia.Tray.Views;
using NLog;

namespace Meltalia.Tray.Services
{
    [RegisterAs(new[] {typeof (ITrayWindowController), typeof (TrayWindowController)}, IsSingleton = true)]
    class TrayWindowController : TrayController, ITrayWindowController
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();
        private readonly IDispatcherScheduler dispatcher;
        private TrayWindow trayWindow;

        public TrayWindowController(IDispatcherScheduler dispatcher, IBrandingProvider brandingProvider, IPublicationsFeed publicationsFeed)
            : base(dispatcher, brandingProvider, publicationsFeed)
        {
            this.dispatcher = dispatcher;
        }

        internal TrayWindow TrayWindow
        {
            private get { return trayWindow; }
            set
            {
                trayWindow = value;
                // IsVisibleChanged fires both when the window is shown and when it is hidden, so
                // the current Visibility decides which signal to raise.
                trayWindow.IsVisibleChanged += (sender, args) =>
                {
                    log.Debug("IsVisibleChanged: {visibility}", trayWindow.Visibility);
                    if (trayWindow.Visibility == Visibility.Visible)
                    {
                        OnNextTrayPopupOpened();
                    }
                    else
                    {
                        OnNextTrayPopupClosed();
                    }
                };
                trayWindow.DataContext = TrayPopupViewModel;
                // This is seeded before SetToDisabled hides the window. If the window was visible,
                // the resulting visibility change raises a closed signal, which sets the value
                // back to false.
                IsPopupOpen = trayWindow.Visibility == Visibility.Visible;
                SetToDisabled();
            }
        }

        public override bool IsBalloonOpen
        {
            // Always false, because ShowBalloon here only logs a warning.
            get { return false; }
        }

        public override void ShowPopup()
        {
            // Runs on the dispatcher so callers on any thread can change the window.
            Observable.Start(() =>
            {
                log.Debug("Set Visibility: {visibility}", Visibility.Visible);
                trayWindow.Visibility = Visibility.Visible;
            }, dispatcher).Subscribe();
        }

        public override void ClosePopup()
        {
            Observable.Start(() =>
            {
                log.Debug("Set Visibility: {visibility}", Visibility.Hidden);
                // Hidden is not Visible, so the IsVisibleChanged handler maps this change to a
                // closed signal.
                trayWindow.Visibility = Visibility.Hidden;
            }, dispatcher).Subscribe();
        }

        public override void ShowBalloon(string automationId, string header, string message, string action1Text, string action2Text,
            Action onBalloonActivated, Action onAction1, Action onAction2, Action onClose, int duration, Icon notificationIcon = null)
        {
            log.Warn("Unexpected call to ShowBalloon");
        }

        protected override void SetToEnabled()
        {
            // Only the icon changes here; the window's visibility is left as it is.
            trayWindow.Icon = TrayPopupViewModel.Logo;
        }

        protected override void SetToDisabled()
        {
            log.Debug("Set Visibility: {visibility}", Visibility.Hidden);
            // Because this hides the window, a finished publication also closes an open tray
            // window.
            trayWindow.Visibility = Visibility.Hidden;
        }
    }
}
