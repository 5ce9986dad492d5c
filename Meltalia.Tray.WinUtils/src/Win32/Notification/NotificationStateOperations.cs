/*
 * Queries the shell's user notification state through SHQueryUserNotificationState and casts the
 * result to an enum.
 */
namespace Meltalia.Tray.WinUtils.Win32.Notification
{
    using System.Runtime.InteropServices;

    public static class NotificationStateOperations
    {
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern int SHQueryUserNotificationState(out int qns);

        public static UserNotificationState QueryUserNotificationState()
        {
            int qns;
            SHQueryUserNotificationState(out qns);
            return (UserNotificationState)qns;
        }
    }

    /// <summary>
    /// Values mirror the shell's QUERY_USER_NOTIFICATION_STATE constants, starting at 1; an
    /// unlisted number still casts without error.
    /// </summary>
    public enum UserNotificationState
    {
        NotPresent = 1,
        Busy = 2,
        RunningD3DFullScreen = 3,
        PresentationMode = 4,
        AcceptsNotifications = 5,
        QuietTime = 6,
        App = 7
    }
}
