/*
 * Holds one delivered publication: its question definition, the trigger that raised it, request
 * and branding identifiers, and a Response built from the given answers. The constructor sets an
 * initial status from whether the workflow still has a question to ask. The extension methods
 * create a new Publication whenever answers change, so this derivation runs again.
 */
using Meltalia.Tray.Domain.Responses;
using Meltalia.Tray.Utils.Options;
using Response = Meltalia.Tray.Domain.Responses.Response;
using Meltalia.Tray.Data.Dto.Responses;

namespace Meltalia.Tray.Domain.Publications
{
  public class Publication
  {
   
    /// <summary>
    /// Status is derived from the answers: Fully when the flow has no next question, otherwise
    /// Partially.
    /// </summary>
    public Publication(PublicationDef definition, UserAnswer[] answers, string publicationId, string requestId, TriggerType trigger, string brandingUuid, string brandingHash)
    {
      Trigger = trigger;

      Definition = definition;

      // Example: answers that leave GetNextQuestion empty give Fully; answers that leave a
      // question pending give Partially. Callers such as UpdateResponse may overwrite this default
      // afterwards.
      var defaultStatus = WorkflowHelper.GetNextQuestion(definition.Questions, answers)
        .IsEmpty()
          ? ResponseStatus.Fully
          : ResponseStatus.Partially;

      Response = new Response(publicationId, answers, defaultStatus);

      PublicationId = publicationId;
      RequestId = requestId;
      BrandingUuid = brandingUuid;
      BrandingHash = brandingHash;
    }

    public TriggerType Trigger { get; }

    public PublicationDef Definition { get; }

    public Response Response { get; }

    public string PublicationId { get; }

    public string RequestId { get; }

    public string BrandingUuid { get; }

    public string BrandingHash { get; }

    /// <summary>
    /// Returns an empty option when no question has this id.
    /// </summary>
    public Option<Question> GetQuestionWithId(string questionId)
      => Definition.Questions.FirstAsOption(q => q.Id == questionId);

    /// <summary>
    /// The doubled braces print literal braces around the summary.
    /// </summary>
    public override string ToString() => $"{{ Status = {Response.Status}, Trigger = {Trigger}, PubId = {PublicationId}, ReqId = {RequestId} }}";
  }
}
