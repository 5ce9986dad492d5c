/*
 * Exposes a single tray icon whose implementation is picked once, at construction, from the
 * accessibility feature toggle. The window-based controller is used when accessibility is enabled
 * and the popup controller is used for any other value. Every member then forwards unchanged to
 * that choice, so callers cannot tell which one is in use.
 */
using System;
using System.Drawing;
using System.Reactive;
using Meltalia.Tray.Domain.FeatureToggles;
using Meltalia.Tray.Infrastructure.Services;
using Meltalia.Tray.Services.Interfaces;
using Meltalia.Tray.Utils.Autofac;
using Meltalia.Tray.Utils.Schedulers.Markers;

namespace Meltalia.Tray.Services
{
    [RegisterAsImplementedInterfaces(IsSingleton = true)]
    public class TrayIconAdapter : ITrayIcon
    {
        private readonly ITrayIcon trayIcon;

        /// <summary>
        /// The controllers arrive as factory delegates, so only the chosen one is created here;
        /// this class never invokes the other factory.
        /// </summary>
        public TrayIconAdapter(IFeatureToggles featureToggles, Func<ITrayPopupController> trayPopupController,
            Func<ITrayWindowController> trayWindowController)
        {
            switch (featureToggles.Accessibility)
            {
                case AccessibilityFeature.Enabled:
                    trayIcon = trayWindowController();
                    return;
                default:
                    trayIcon = trayPopupController();
                    break;
            }
        }

        public IObservable<Unit> TrayPopupOpened
        {
            get { return trayIcon.TrayPopupOpened; }
        }

        public IObservable<Unit> TrayPopupClosed
        {
            get { return trayIcon.TrayPopupClosed; }
        }

        public bool IsPopupOpen
        {
            get { return trayIcon.IsPopupOpen; }
        }

        public bool IsBalloonOpen
        {
            get { return trayIcon.IsBalloonOpen; }
        }

        public void ClosePopup()
        {
            trayIcon.ClosePopup();
        }

        public void ShowBalloon(string automationId, string header, string message, string action1Text, string action2Text,
            Action onBalloonActivated, Action onAction1, Action onAction2, Action onClose, int duration, Icon notificationIcon = null)
        {
            trayIcon.ShowBalloon(automationId, header, message, action1Text, action2Text, onBalloonActivated, onAction1,
                onAction2, onClose, duration, notificationIcon);
        }

        public void ShowPopup()
        {
            trayIcon.ShowPopup();
        }
    }
}
