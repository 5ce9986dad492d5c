/*
 * Converts a notification DTO into NotificationDef, parsing Frequency into the domain
 * NotificationFrequency enum and the string Duration with Int32.Parse, which throws on non-numeric
 * or out-of-range text.
 */
using System;

using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Utils.Extensions;
using NotificationFrequency = Meltalia.Tray.Domain.Publications.NotificationFrequency;

namespace Meltalia.Tray.Mapping.Services.Internal
{
  internal static class NotificationMappingOperations
  {
    public static NotificationDef MapFromDto(this Data.Dto.Publications.Publication.Types.Definition.Types.Notification dto)
    {
      return new NotificationDef(dto.Subject,
        dto.Footer,
        dto.Frequency.ParseAsEnum<NotificationFrequency>(),
        Int32.Parse(dto.Duration),
        dto.Skip);

    }
  }
}
