/*
 * Contract for a service started through one parameterless Start call.
 */
namespace Meltalia.Tray.Publication.Services.Interfaces
{
    public interface ICustomizationManager
    {
        void Start();
    }
}
