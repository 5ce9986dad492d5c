/*
 * Implements the models mapper by running each conversion through Mapped, which invokes a lambda
 * over the per-type extension methods and rewraps any exception as MappingException naming the
 * source DTO type. Publication mapping builds the definition tree through
 * PublicationMappingOperations. When a response is supplied, it is first mapped to a domain
 * response so its answers can be taken. The class keeps no state between calls.
 */
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Domain.Responses;
using Meltalia.Tray.Mapping.Services.Interfaces;
using TriggerType = Meltalia.Tray.Domain.Publications.TriggerType;

namespace Meltalia.Tray.Mapping.Services.Internal
{
  internal class ModelsMapper : IModelsMapper
  {

    public Domain.Publications.Publication MapPublicationFromDefinitionDto(
      Data.Dto.Publications.Publication.Types.Definition dto,
      string publicationId,
      string requestId,
      TriggerType trigger,
      string brandingUuid,
      string brandingHash)
    {
      // Passes a null response, so the resulting publication gets an empty answer array.
      return this.MapPublicationFromDefinitionDto(dto,
        publicationId,
        requestId,
        trigger,
        brandingUuid,
        brandingHash, null);
    }

    public Domain.Publications.Publication MapPublicationFromDefinitionDto(
      Data.Dto.Publications.Publication.Types.Definition dto,
      string publicationId,
      string requestId,
      TriggerType trigger,
      string brandingUuid,
      string brandingHash,
      Data.Dto.Publications.Response response)
    {
      // All work runs inside the lambda, so a failure anywhere in the definition tree or the
      // response is reported under the Definition type; a MappingException from MapResponseFromDto
      // gets wrapped a second time.
      return Mapped(typeof(Data.Dto.Publications.Publication.Types.Definition), () => new Domain.Publications.Publication(dto.MapDefinitionFromDto(),
        response != null ? this.MapResponseFromDto(response).Answers : new UserAnswer[0],
        publicationId,
        requestId,
        trigger,
        brandingUuid,
        brandingHash));
    }

    public Domain.Responses.Response MapResponseFromDto(Data.Dto.Publications.Response dto)
    {
      return Mapped(typeof(Data.Dto.Publications.Response), () => dto.MapFromDto());
    }

    public PublicationInfo MapPublicationInfoFromPublicationInfoDto(PubList.Types.Pub dto)
    {
      return Mapped(typeof(PubList.Types.Pub), () => dto.MapFromDto());
    }

    public Customization MapCustomizationFromCustomizationDto(CustomizationResponse.Types.Customization dto)
    {
      return Mapped(typeof(CustomizationResponse.Types.Customization), () => dto.MapFromDto());
    }

    public Data.Dto.Publications.Response MapResponseToDto(Tray.Domain.Responses.Response response)
    {
      return Mapped(typeof(Tray.Domain.Responses.Response), () => response.MapToDto());
    }

    /// <summary>
    /// Any failure while mapping is rethrown as MappingException naming the source type.
    /// </summary>
    private static T Mapped<T>(System.Type sourceType, System.Func<T> map)
    {
      try
      {
        return map();
      }
      catch (System.Exception ex)
      {
        // For example, a FormatException with message m raised while mapping a Response gives the
        // message "Mapping failed for source type Response (m)".
        throw new MappingException(sourceType, ex);
      }
    }
  }
}
