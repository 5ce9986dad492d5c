/*
 * Extension methods that move a Publication through its question workflow. Each update builds a
 * new Publication from the old definition, identifiers and branding plus a new answer array.
 * GetNextQuestion hands the answers so far to WorkflowHelper, and the option-based helpers merge a
 * later copy of the same request and drop finished ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Meltalia.Tray.Data.Dto.Responses;
using Meltalia.Tray.Domain.Responses;
using Meltalia.Tray.Utils.Extensions;
using Meltalia.Tray.Utils.Options;

namespace Meltalia.Tray.Domain.Publications
{
  public static class PublicationExtensions
  {
    /// <summary>
    /// Maps each frequency to a wait interval; for example BiWeekly is 24 × 3.5 = 84 hours and
    /// Weekly 168 hours. A frequency missing here falls back to 12 hours in ToTimeSpan.
    /// </summary>
    private static readonly Dictionary<NotificationFrequency, TimeSpan> Frequencies = new()
    {
      {NotificationFrequency.BiDaily, TimeSpan.FromHours(6)},
      {NotificationFrequency.BiWeekly, TimeSpan.FromHours(24 * 3.5)},
      {NotificationFrequency.Weekly, TimeSpan.FromHours(24 * 7)},
      {NotificationFrequency.Minutely, TimeSpan.FromMinutes(1)},
      {NotificationFrequency.Daily, TimeSpan.FromHours(12)}
    };

    public static Option<Question> GetNextQuestion(this Publication publication)
      => WorkflowHelper.GetNextQuestion(publication.Definition.Questions, publication.Response.Answers);

    /// <summary>
    /// Concat followed by ToArray yields a new array, so the existing answers array is left as it
    /// was.
    /// </summary>
    public static Publication AddResponseAnswer(this Publication publication, UserAnswer answer)
      => new(publication.Definition, publication.Response.Answers.Concat(new[] {answer}).ToArray(), publication.PublicationId, publication.RequestId, publication.Trigger, publication.BrandingUuid, publication.BrandingHash);

    public static TimeSpan ToTimeSpan(this NotificationFrequency frequency)
      => Frequencies
        .GetOptionalValue(frequency)
        .ValueOr(TimeSpan.FromHours(12));

    public static Publication UpdateResponse(this Publication publication, Response response)
    {
      // Only answers to questions not yet answered locally are taken, so existing answers win:
      // with local q1 and incoming q1, q2 the result keeps the local q1 and adds q2. Duplicates
      // within the incoming response are not filtered.
      var additionalAnswers = response
        .Answers
        .Where(a => publication.Response.Answers.None(b => b.QuestionId == a.QuestionId));

      // The nested initializer sets Status on the new Publication's Response, which needs
      // Response.Status to have a setter.
      var updatedPublication = new Publication(publication.Definition, publication.Response.Answers.Concat(additionalAnswers).ToArray(), publication.PublicationId, publication.RequestId, publication.Trigger, publication.BrandingUuid, publication.BrandingHash)
      {
        Response = {Status = response.Status}
      };

      return updatedPublication;
    }

    /// <summary>
    /// An empty latestPublication leaves the publication unchanged.
    /// </summary>
    public static Option<Publication> UpdateWithLatestResponses(this Option<Publication> publication, Option<Publication> latestPublication)
      => publication.Select(p => latestPublication.Select(l => p.UpdateWithLatestResponses(l)).ValueOr(p));

    private static Publication UpdateWithLatestResponses(this Publication publication, Publication latestPublication)
    {
      // Only a copy with the same RequestId is merged; any other is ignored.
      if (publication.RequestId != latestPublication.RequestId)
      {
        return publication;
      }

      return publication.UpdateResponse(latestPublication.Response);
    }

    /// <summary>
    /// Leaves an empty option when the status is Fully or Declined.
    /// </summary>
    public static Option<Publication> FilterOutCompletedPublication(this Option<Publication> publication)
    {
      return publication.Where(p => p.Response.Status != ResponseStatus.Fully && p.Response.Status != ResponseStatus.Declined);
    }
  }
}
