/*
 * Adds no members; gives IBrandingManager a separate type to register and inject.
 */
namespace Meltalia.Tray.Publication.Services.Interfaces
{
    public interface IPreviewBrandingManager : IBrandingManager
    {
    }
}
