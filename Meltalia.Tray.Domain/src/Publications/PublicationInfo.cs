/*
 * Summarises one publication request: its identifiers, request timestamp, the last response status
 * if one is known, question count, priority and notification frequency, all fixed at construction.
 */
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Data.Dto.Responses;
using Meltalia.Tray.Utils.Options;

namespace Meltalia.Tray.Domain.Publications
{
  public class PublicationInfo
  {
    public PublicationInfo(string publicationId, string requestId, long requestTimestamp, Option<ResponseStatus> lastResponseStatus, uint numberOfQuestion, PriorityLevel priority, NotificationFrequency frequency)
    {
      PublicationId = publicationId;
      RequestId = requestId;
      RequestTimestamp = requestTimestamp;
      LastResponseStatus = lastResponseStatus;
      NumberOfQuestion = numberOfQuestion;
      Priority = priority;
      Frequency = frequency;
    }

    public string PublicationId { get; }

    public string RequestId { get; }

    public long RequestTimestamp { get; }

    public Option<ResponseStatus> LastResponseStatus { get; }

    /// <summary>
    /// Stored as uint, so the count can never be negative.
    /// </summary>
    public uint NumberOfQuestion { get; }

    public PriorityLevel Priority { get; }

    public NotificationFrequency Frequency { get; }
  }
}
