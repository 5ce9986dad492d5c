/*
 * True only when the shell reports that it accepts notifications, queried afresh on each read;
 * busy, full-screen, quiet time and the other states all give false.
 */
namespace Meltalia.Tray.WinUtils.Win32.Availability
{
    using Meltalia.Tray.Utils.Availability;
    using Meltalia.Tray.WinUtils.Win32.Notification;

    public class NotificationReadinessProvider : INotificationReadinessProvider
    {
        public bool IsUserAcceptsNotifications
        {
            get
            {
                return NotificationStateOperations.QueryUserNotificationState() == UserNotificationState.AcceptsNotifications;
            }
        }
    }
}
