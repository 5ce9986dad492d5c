/*
 * Holds a user's answers to a publication and the response status; Status is the only settable
 * member, which UpdateResponse uses to copy an incoming status.
 */
using Meltalia.Tray.Data.Dto.Responses;

namespace Meltalia.Tray.Domain.Responses
{
  public class Response
  {
    public Response(string publicationUid, UserAnswer[] answers, ResponseStatus status)
    {
      PublicationUid = publicationUid;
      Answers = answers;
      Status = status;
    }

    public string PublicationUid { get; }

    public UserAnswer[] Answers { get; }

    public ResponseStatus Status { get; set; }
  }
}
