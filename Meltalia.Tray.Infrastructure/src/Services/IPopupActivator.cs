/*
 * Contract for opening the popup with a publication and for sending postponed, declined or
 * notified responses about a publication.
 */
namespace Meltalia.Tray.Infrastructure.Services
{
    using Meltalia.Tray.Domain.Publications;

    public interface IPopupActivator
    {
        void ShowPopupWithOptionalPublication(Publication pub);
        void SendPostponedResponse(Publication pub);
        void SendDeclinedResponse(Publication pub);
        void SendNotifiedResponse(Publication pub);
    }
}
