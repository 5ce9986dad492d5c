/*
 * Adds no members; gives ICustomizationManager a separate type to register and inject.
 */
namespace Meltalia.Tray.Publication.Services.Interfaces
{
    public interface IPreviewCustomizationManager : ICustomizationManager
    {
    }
}
