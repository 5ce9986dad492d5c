/*
 * Returns the translated UI strings for a language name, or the default set.
 */
namespace Meltalia.Tray.Domain.Services.Interfaces
{
    public interface ITranslatableResourcesProvider
    {
        ITranslatableResources GetTranslatableResources(string languageName);
        ITranslatableResources GetDefaultTranslatableResources();
    }
}
