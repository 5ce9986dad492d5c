/*
 * Contract for publication notifications; Notify returns a bool result.
 */
namespace Meltalia.Tray.Infrastructure.Services
{
    using Meltalia.Tray.Domain.Notifications;

    public interface INotifier
    {
        bool Notify(PublicationNotification publicationNotification);
    }
}
