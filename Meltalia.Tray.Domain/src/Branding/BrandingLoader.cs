/*
 * Makes sure the branding a publication needs is active, then emits the publication as an Option,
 * or an empty Option when it can't proceed. Non-custom designs reset the provider to the default
 * and pass at once. For custom designs, the publication's UUID and hash are checked first. A
 * cached branding with the same hash is applied without a network call. Otherwise the branding is
 * fetched from the coordinator, validated by the factory, matched on UUID and stored in the
 * provider.
 */
using System;
using System.Reactive.Linq;
using Meltalia.Tray.Coordinator.Services.Interfaces;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Utils.Autofac;
using Meltalia.Tray.Utils.Options;
using NLog;

namespace Meltalia.Tray.Domain.Branding
{
    using Publication = Meltalia.Tray.Domain.Publications.Publication;

    [RegisterAsImplementedInterfaces(IsSingleton = true)]
    public class BrandingLoader : IBrandingLoader
    {
        public BrandingLoader(ICoordinatorService coordinator, IBrandingProvider brandingProvider,
                              IBrandingFactory brandingFactory)
        {
            this.coordinator       = coordinator;
            this.brandingProvider  = brandingProvider;
            this.brandingFactory   = brandingFactory;
        }

        public IObservable<Option<Publication>> ProcessBranding(Publication publication)
        {
            // Resetting to the default here clears any custom branding left by an earlier
            // publication.
            if (publication.Definition.Design != TrayDesign.CUSTOM)
            {
                brandingProvider.SetDefaultDesign();
                return Observable.Return(publication.AsOption());
            }

            // Select over the Option gives an Option of observables, and the final ValueOr turns a
            // missing UUID or hash into an observable of an empty publication.
            return MapPublicationToBrandingInfo(publication)
                  .Select(brandingInfo =>
                   {
                       // A cache hit needs the same UUID and the same hash, so a changed hash
                       // forces a fresh fetch.
                       if (brandingProvider.TrySetBranding(brandingInfo.Uuid, brandingInfo.Hash))
                       {
                           log.Info("Branding found in cache");
                           return Observable.Return(publication.AsOption());
                       }

                       // Only a TimeoutException from the fetch is turned into an empty result;
                       // any other error passes through to the subscriber.
                       return coordinator.GetBranding(brandingInfo.Uuid)
                                         .SelectMany(br =>
                                          {
                                              // The Where filter drops a branding whose UUID
                                              // differs from the publication's before Do hands it
                                              // to SetBranding, so a mismatched response is
                                              // neither cached nor shown.
                                              var branding = brandingFactory.CreateAndValidateBranding(br)
                                                                           .Where(b => IsBrandingResponseMatchWithPublication(b, brandingInfo))
                                                                           .Do(brandingProvider.SetBranding);

                                              return branding.Select(_ => Observable.Return(publication.AsOption()))
                                                             .ValueOr(Observable.Return(Option.Empty<Publication>()));
                                          })
                                         .Catch((TimeoutException _) => Observable.Return(Option.Empty<Publication>()));
                   })
                   .ValueOr(Observable.Return(Option.Empty<Publication>()));
        }

        private Option<BrandingInfo> MapPublicationToBrandingInfo(Publication publication)
        {
            // UUID and hash must both be non-empty, because the cache lookup compares both.
            if (string.IsNullOrEmpty(publication.BrandingUuid) || string.IsNullOrEmpty(publication.BrandingHash))
            {
                log.Error("Invalid branding info {branding info}", new {publication.BrandingUuid, publication.BrandingHash});
                return Option.Empty<BrandingInfo>();
            }

            return new BrandingInfo(publication.BrandingUuid, publication.BrandingHash).AsOption();
        }

        private bool IsBrandingResponseMatchWithPublication(Domain.Branding.Branding branding, BrandingInfo brandingInfo)
        {
            // This is an ordinal, case-sensitive comparison of the two UUID strings.
            if (branding.Uuid == brandingInfo.Uuid)
            {
                return true;
            }

            log.Error("Mismatch between BrandingResponse and Publication {mismatch}", new {BrandingUuid = branding.Uuid, PublicationBrandingUuid = brandingInfo.Uuid});
            return false;
        }

        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        private readonly ICoordinatorService coordinator;
        private readonly IBrandingProvider   brandingProvider;
        private readonly IBrandingFactory    brandingFactory;
    }
}
