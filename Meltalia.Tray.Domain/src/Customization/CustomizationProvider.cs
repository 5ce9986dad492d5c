/*
 * Holds one shared customization that starts as the default and is only replaced through
 * SanitizeAndSetCustomization, which stores the sanitized result rather than the object passed in.
 */
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Utils.Autofac;

namespace Meltalia.Tray.Domain.Customization
{
    [RegisterAsImplementedInterfaces(IsSingleton = true)]
    public class CustomizationProvider : ICustomizationProvider
    {
        public Publications.Customization Customization { get; private set; } = Publications.Customization.Default;

        public void SanitizeAndSetCustomization(Publications.Customization customization) =>
            Customization = CustomizationSanitizer.Sanitize(customization);
    }
}
