/*
 * Converts an emitter DTO into the domain Emitter, decoding Picture from base64, so a malformed
 * picture string throws FormatException rather than yielding an empty image.
 */
using System;

using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Utils.Extensions;

namespace Meltalia.Tray.Mapping.Services.Internal
{
  internal static class EmitterMappingOperations
  {
    public static Emitter MapFromDto(this Data.Dto.Publications.Publication.Types.Definition.Types.Emitter dto)
    {
      return new Emitter(
        dto.Name,
        dto.Title,
        Convert.FromBase64String(dto.Picture)
      );
    }
  }
}
