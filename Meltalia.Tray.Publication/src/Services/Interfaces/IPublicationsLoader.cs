/*
 * Contract with one call that begins loading publications and returns nothing.
 */
namespace Meltalia.Tray.Publication.Services.Interfaces
{
    public interface IPublicationsLoader
    {
        void StartLoadingPublications();
    }
}
