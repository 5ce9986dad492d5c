/*
 * Where a notification came from: the coordinator, a preview, or a remediation.
 */
using Meltalia.Tray.Utils.Options;

namespace Meltalia.Tray.Domain.Notifications
{
    public enum NotificationSource
    {
        Coordinator,
        Preview,
        Remediation,
    }
}
