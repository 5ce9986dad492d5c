/*
 * Converts responses between the transport DTO and the domain Response in both directions, handing
 * each question answer to its own MapFromDto or MapToDto so the status text round-trips through
 * the enum name.
 */
using System.Linq;

using Meltalia.Tray.Data.Dto;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Data.Dto.Responses;
using Meltalia.Tray.Domain.Responses;
using Meltalia.Tray.Utils.Extensions;

namespace Meltalia.Tray.Mapping.Services.Internal
{
  internal static class ResponseMappingOperations
  {

    public static Domain.Responses.Response MapFromDto(this Data.Dto.Publications.Response dto)
    {
      // Answers keep the DTO order, and an unknown status string throws, which ModelsMapper
      // rethrows as MappingException.
      return new Domain.Responses.Response(dto.PublicationUuid, dto.QuestionAnswers.Select(qa =>
        qa.MapFromDto()).ToArray(),
        dto.Status.ParseAsEnum<Data.Dto.Responses.ResponseStatus>());
    }

    /// <summary>
    /// Status is sent as the lowercase enum name, e.g. Fully becomes "fully", matching what
    /// MapFromDto parses back; SyntaxVersion is always 2.
    /// </summary>
    public static Data.Dto.Publications.Response MapToDto(this Domain.Responses.Response response)
    {
      var dto = new Data.Dto.Publications.Response() {
        PublicationUuid = response.PublicationUid,
        Status = response.Status.ToString().ToLowerInvariant(),
        SyntaxVersion = CurrentSyntaxVersions.ResponseCurrentSyntaxVersion
      };
      // Answers are appended in domain order, so a later MapFromDto rebuilds them in the same
      // sequence.
      dto.QuestionAnswers.Add(response.Answers.Select(a => a.MapToDto()));
      return dto;
    }
  }
}
