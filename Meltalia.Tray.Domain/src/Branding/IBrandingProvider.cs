/*
 * Contract for the holder of the active branding: it exposes the current value, raises
 * BrandingChanged on updates, and can switch to a cached branding by UUID and hash.
 */
using JetBrains.Annotations;
using Meltalia.Tray.Domain.Publications;
using System;

namespace Meltalia.Tray.Domain.Branding
{
    public interface IBrandingProvider
    {
        event EventHandler<BrandingChangedEventArgs> BrandingChanged;
        Domain.Branding.Branding Branding { get; }
        void SetBranding(Domain.Branding.Branding branding);
        void SetDefaultDesign();
        bool TrySetBranding([NotNull] string brandingUuid, [NotNull] string hash);
    }
}
