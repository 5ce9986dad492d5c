/*
 * Design-time balloon with sample text and no-op actions, using the default customization, no
 * close callback and no icon.
 */
using Meltalia.Tray.Domain.Publications;

namespace Meltalia.Tray.Notification.ViewModels.Design
{
    internal class DesignBalloonViewModel : BalloonViewModel
    {
        public DesignBalloonViewModel() : base("AutomationId", "Name, Title", "Subject\r\nFooter", "Open", "Later", () => { }, () => { }, () => { }, null, Customization.Default, null)
        {
        }
    }
}
