/*
 * Turns one PubList entry into a PublicationInfo, copying ids and counts and parsing its status,
 * priority and frequency strings into enums.
 */
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Utils.Extensions;
using NotificationFrequency = Meltalia.Tray.Domain.Publications.NotificationFrequency;

namespace Meltalia.Tray.Mapping.Services.Internal
{
  /// <summary>
  /// RequestTimestamp is cast to long, so a value above long.MaxValue wraps negative.
  /// </summary>
  internal static class PublicationInfoMappingOperations
  {
    public static PublicationInfo MapFromDto(this PubList.Types.Pub dto)
    {
      // LastResponseStatus uses the nullable parse, so it can yield no status; Priority and
      // Frequency use the strict parse, so an unknown value fails the mapping.
      return new PublicationInfo(
        dto.PublicationUuid,
        dto.RequestUuid,
        (long)dto.RequestTimestamp,
        dto.LastResponseStatus.ParseAsNullableEnum<Tray.Data.Dto.Responses.ResponseStatus>(),
        dto.NumberOfQuestions,
        dto.Priority.ParseAsEnum<Tray.Data.Dto.Publications.PriorityLevel>(),
        dto.Frequency.ParseAsEnum<NotificationFrequency>()
        );
    }
  }
}
