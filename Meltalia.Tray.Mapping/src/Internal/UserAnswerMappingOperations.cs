/*
 * Converts question answers between DTO and domain forms, keeping the question id, the comment and
 * each chosen answer id. The two methods mirror each other, so a round trip keeps the answer ids
 * in order.
 */
using System.Linq;

using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Domain.Responses;

namespace Meltalia.Tray.Mapping.Services.Internal
{
  internal static class UserAnswerMappingOperations
  {
    public static UserAnswer MapFromDto(this Data.Dto.Publications.Response.Types.QuestionAnswers dto)
    {
      return new UserAnswer(dto.QuestionId, dto.Answers.Select(a => new UserAnswerItem(a.Id)).ToArray(), dto.Comment);
    }

    public static Data.Dto.Publications.Response.Types.QuestionAnswers MapToDto(this UserAnswer userAnswer)
    {
      var dto = new Data.Dto.Publications.Response.Types.QuestionAnswers() {
        QuestionId = userAnswer.QuestionId,
        Comment = userAnswer.Comment
      };
      // Answers is filled by Add after construction, not set in the object initializer.
      dto.Answers.Add(userAnswer.Items.Select(i => new Data.Dto.Publications.Response.Types.QuestionAnswers.Types.Answer() {
        Id = i.AnswerId
      }));
      return dto;
    }
  }
}
