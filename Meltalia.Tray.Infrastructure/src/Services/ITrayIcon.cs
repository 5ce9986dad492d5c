/*
 * Contract for the tray icon: it reports popup opening and closing as Rx streams of Unit, exposes
 * popup and balloon state flags, and shows or closes the popup.
 */
namespace Meltalia.Tray.Infrastructure.Services
{
    using System;
    using System.Drawing;
    using System.Reactive;

    public interface ITrayIcon
    {
        IObservable<Unit> TrayPopupOpened { get; }

        IObservable<Unit> TrayPopupClosed { get; }

        Boolean IsPopupOpen { get; }

        Boolean IsBalloonOpen { get; }

        void ShowPopup();

        void ClosePopup();

        /// <summary>
        /// Each Action is a callback for one outcome: balloon activated, first or second action
        /// chosen, or closed. The notificationIcon parameter may be omitted and defaults to null.
        /// </summary>
        void ShowBalloon(String   automationId,
                         String   header,
                         String   message,
                         String   action1Text,
                         String   action2Text,
                         Action   onBalloonActivated,
                         Action   onAction1,
                         Action   onAction2,
                         Action   onClose,
                         Int32    duration,
                         Icon     notificationIcon = null);
    }
}
