/*
 * Loads the customization once from runtime settings. When CustomizationContent has a value, the
 * serializer turns it into a customization DTO, the models mapper converts that to the domain
 * model, and the provider sanitizes and stores it. With no content, the provider keeps whatever
 * customization it already had. Nothing is polled or subscribed here, so this class holds no
 * resources to release.
 */
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Data.Operations;
using Meltalia.Tray.Data.Services.Interfaces;
using Meltalia.Tray.Domain.Customization;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Infrastructure.Services;
using Meltalia.Tray.Mapping.Services.Interfaces;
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
  internal class PreviewCustomizationManager : IPreviewCustomizationManager
  {
    [NotNull] private readonly ICustomizationProvider customizationProvider;
    [NotNull] private readonly IModelsMapper modelsMapper;
    [NotNull] private readonly IDtoSerializer dtoSerializer;
    [NotNull] private readonly IRuntimeSettings runtimeSettings;
    #region Constructors

    public PreviewCustomizationManager([NotNull] IRuntimeSettings runtimeSettings, [NotNull] ICustomizationProvider customizationProvider,
      [NotNull] IModelsMapper modelsMapper, [NotNull] IDtoSerializer dtoSerializer)
    {
      this.runtimeSettings = runtimeSettings;
      this.customizationProvider = customizationProvider;
      this.modelsMapper = modelsMapper;
      this.dtoSerializer = dtoSerializer;
    }
    #endregion
    #region CustomizationManager

    public void Start()
    {
      LoadCustomizationToProvider();
    }

    private void LoadCustomizationToProvider()
    {
      // Deserializing and mapping finish before the provider is called, so an exception from
      // either one leaves Start before the provider is touched.
      runtimeSettings.CustomizationContent
        .WhenHasValue(c => customizationProvider.SanitizeAndSetCustomization(modelsMapper.MapCustomizationFromCustomizationDto(dtoSerializer.DeserializeCustomization(c))));
    }
    #endregion
  }
}
