/*
 * Contract for building a validated branding from a coordinator response or a preview payload,
 * giving an empty Option when validation fails.
 */
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Utils.Options;

namespace Meltalia.Tray.Domain.Branding
{
    public interface IBrandingFactory
    {
        Option<Domain.Branding.Branding> CreateAndValidateBranding(BrandingResponse brandingResponse);
        Option<Domain.Branding.Branding> CreateAndValidateBranding(EngageBranding engageBranding);
    }
}
