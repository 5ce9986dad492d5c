/*
 * Maps a question DTO into a domain Question, grouping its answer Type, DefaultNext and options
 * into an Answers value. Each option becomes an Answer from its Caption, Id, Label and Next, in
 * DTO order.
 */
using System.Linq;

using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Utils.Extensions;
using AnswerType = Meltalia.Tray.Domain.Publications.AnswerType;

namespace Meltalia.Tray.Mapping.Services.Internal
{
  internal static class QuestionMappingOperations
  {
    public static Question MapFromDto(this Data.Dto.Publications.Publication.Types.Definition.Types.Question dto)
    {
      return new Question(dto.Id, dto.Label, dto.Greeting, dto.Header, dto.Body,
        new Answers(dto.Type.ParseAsEnum<AnswerType>(), dto.DefaultNext,
          dto.Options.Select(o => new Answer(o.Caption, o.Id, o.Label, o.Next)).ToArray()), dto.Footer, dto.Comment);
    }
  }
}
