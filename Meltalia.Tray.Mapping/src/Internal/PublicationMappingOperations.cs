/*
 * Builds a PublicationDef from a definition DTO by mapping its emitter, notification and every
 * question through their own extension methods, keeping question order. It parses Priority and
 * TrayDesign into the DTO-namespace enums rather than domain ones.
 */
using System.Linq;

using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Utils.Extensions;

namespace Meltalia.Tray.Mapping.Services.Internal
{
  internal static class PublicationMappingOperations
  {
    public static PublicationDef MapDefinitionFromDto(this Data.Dto.Publications.Publication.Types.Definition dto)
    {
      return new PublicationDef(
        dto.Emitter.MapFromDto(),
        dto.Notification.MapFromDto(),
        dto.Questions.Select(q => q.MapFromDto()).ToArray(),
        dto.FinalMessage,
        dto.Priority.ParseAsEnum<Tray.Data.Dto.Publications.PriorityLevel>(),
        dto.TrayDesign.ParseAsEnum<Tray.Data.Dto.Publications.TrayDesign>(),
        dto.MainLanguage
      );
    }
  }
}
