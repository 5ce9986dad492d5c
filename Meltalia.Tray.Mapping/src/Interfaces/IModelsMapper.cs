/*
 * Declares the mapping between data-layer publication DTOs and the domain publication, response,
 * customization and publication-info models, plus the exception for a failed mapping. The two
 * publication overloads differ only in an optional stored response, whose answers are carried into
 * the domain publication.
 */
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Domain.Responses;
using Meltalia.Tray.Data.Dto.Publications;
using TriggerType = Meltalia.Tray.Domain.Publications.TriggerType;

namespace Meltalia.Tray.Mapping.Services.Interfaces
{
  public interface IModelsMapper
  {
    Domain.Publications.Publication MapPublicationFromDefinitionDto(
      Data.Dto.Publications.Publication.Types.Definition dto,
      string publicationId,
      string requestId,
      TriggerType trigger,
      string brandingUuid,
      string brandingHash
    );

    Domain.Publications.Publication MapPublicationFromDefinitionDto(
      Data.Dto.Publications.Publication.Types.Definition dto,
      string publicationId,
      string requestId,
      TriggerType trigger,
      string brandingUuid,
      string brandingHash,
      Data.Dto.Publications.Response response
    );

    Domain.Responses.Response MapResponseFromDto(Data.Dto.Publications.Response dto);

    Data.Dto.Publications.Response MapResponseToDto(Domain.Responses.Response response);

    Tray.Domain.Publications.Customization MapCustomizationFromCustomizationDto(CustomizationResponse.Types.Customization dto);

    PublicationInfo MapPublicationInfoFromPublicationInfoDto(PubList.Types.Pub dto);
  }

  public class MappingException : System.Exception
  {
    /// <summary>
    /// The message uses Type.Name, so a nested Publication.Types.Definition shows as just
    /// Definition; the original exception is kept as InnerException.
    /// </summary>
    public MappingException(System.Type sourceType, System.Exception reason) : base(
      "Mapping failed for source type " + sourceType.Name + " (" + reason.Message + ")", reason
    )
    {
    }
  }
}
