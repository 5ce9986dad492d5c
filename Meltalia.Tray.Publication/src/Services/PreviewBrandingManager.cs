/*
 * Loads a branding once, from runtime settings into the branding provider. Start reads
 * BrandingContent and, when it is present, deserializes the bytes as an EngageBranding DTO and
 * passes it to the factory to create and validate. Only a branding the factory returns is set on
 * the provider. With no content, or no validated result, the provider is left untouched.
 */
using Meltalia.Tray.Data.Operations;
using Meltalia.Tray.Data.Services.Interfaces;
using Meltalia.Tray.Domain.Branding;
using Meltalia.Tray.Infrastructure.Services;
using Meltalia.Tray.Publication.Services.Interfaces;
using Meltalia.Tray.Utils.Autofac;
using Meltalia.Tray.Utils.Extensions;
using Meltalia.Tray.Utils.Helpers;
using Meltalia.Tray.Utils.Options;
using Meltalia.Tray.Utils.Schedulers.Markers;
using HttpStatusCode = System.Net.HttpStatusCode;

namespace Meltalia.Tray.Publication.Services
{
  [RegisterAsImplementedInterfaces(IsSingleton = true)]
  internal class PreviewBrandingManager : IPreviewBrandingManager
  {
    [NotNull] private readonly IBrandingProvider brandingProvider;
    [NotNull] private readonly IRuntimeSettings runtimeSettings;
    [NotNull] private readonly IBrandingFactory brandingFactory;
    #region Constructors

    public PreviewBrandingManager([NotNull] IRuntimeSettings runtimeSettings, [NotNull] IBrandingProvider brandingProvider,
      [NotNull] IBrandingFactory brandingFactory)
    {
      this.runtimeSettings = runtimeSettings;
      this.brandingProvider = brandingProvider;
      this.brandingFactory = brandingFactory;
    }
    #endregion
    #region BrandingManager

    public void Start()
    {
      LoadBrandingToProvider();
    }

    private void LoadBrandingToProvider()
    {
      // No state is kept, so each call to Start re-reads the settings and sets the branding again.
      runtimeSettings.BrandingContent
        .WhenHasValue(byteString =>
        {
          brandingFactory.CreateAndValidateBranding(byteString.Deserialize<Data.Dto.Publications.EngageBranding>())
            .WhenHasValue(branding => brandingProvider.SetBranding(branding));
        });
    }
    #endregion
  }
}
