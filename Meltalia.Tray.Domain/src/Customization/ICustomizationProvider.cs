/*
 * Contract that exposes the current publication customization and sanitizes a non-null
 * customization before storing it.
 */
using Meltalia.Tray.Domain.Publications;
using JetBrains.Annotations;

namespace Meltalia.Tray.Domain.Customization
{
    public interface ICustomizationProvider
    {
        Publications.Customization Customization { get; }
        void SanitizeAndSetCustomization([NotNull] Publications.Customization customization);
    }
}
