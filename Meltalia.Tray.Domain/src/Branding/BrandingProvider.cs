/*
 * Holds the active branding, which starts as Branding.Default, together with a cache of validated
 * brandings keyed by UUID. Every assignment to Branding raises BrandingChanged, even when the same
 * value is set again.
 */
using System;
using System.Collections.Generic;
using Meltalia.Tray.Utils.Autofac;
using Meltalia.Tray.Utils.Extensions;

namespace Meltalia.Tray.Domain.Branding
{
    [RegisterAsImplementedInterfaces(IsSingleton = true)]
    public class BrandingProvider : IBrandingProvider
    {
        public event EventHandler<BrandingChangedEventArgs> BrandingChanged;

        public Domain.Branding.Branding Branding
        {
            get => branding;
            // The setter has no equality check, so subscribers get an event on every set.
            private set
            {
                branding = value;
                BrandingChanged?.Invoke(this, new BrandingChangedEventArgs(value));
            }
        }

        public void SetBranding(Domain.Branding.Branding branding)
        {
            // A later branding with the same UUID replaces the cached one.
            cache[branding.Uuid] = branding;
            Branding             = branding;
        }

        /// <summary>
        /// The default branding is applied without being put in the cache.
        /// </summary>
        public void SetDefaultDesign() => Branding = Domain.Branding.Branding.Default;

        /// <summary>
        /// Returns false and leaves the current branding as it is when the UUID is not cached or
        /// the hash differs; for example, a cached hash "a1" with a requested "a2" returns false.
        /// </summary>
        public bool TrySetBranding(string brandingUuid, string hash) =>
            cache.GetOptionalValue(brandingUuid)
                   .Select(branding =>
                    {
                        var isHashValid = branding.Hash == hash;
                        if (isHashValid)
                        {
                            Branding = branding;
                        }

                        return isHashValid;
                    })
                   .ValueOr(false);

        private Domain.Branding.Branding branding = Domain.Branding.Branding.Default;
        private readonly Dictionary<string, Domain.Branding.Branding> cache = new Dictionary<string, Domain.Branding.Branding>();
    }
}
