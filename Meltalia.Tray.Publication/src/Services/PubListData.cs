/*
 * Holds the state of a publication list together with the candidate currently picked from it.
 * Every With method and ClearCandidate returns a shallow MemberwiseClone with one part replaced
 * and leaves the receiver unchanged, so earlier snapshots stay valid. The OriginalList array is
 * shared between the copies, however, so writing into it shows in all of them.
 */
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Utils.Autofac;
using Meltalia.Tray.Utils.Helpers;
using Meltalia.Tray.Utils.Options;

namespace Meltalia.Tray.Publication.Services
{
  public sealed class PubListData
  {
    /// <summary>
    /// These defaults give a new instance an empty list and no candidate, so no property starts out
    /// null.
    /// </summary>
    public PublicationInfo[] OriginalList { get; private set; } = new PublicationInfo[0];
    public Option<PublicationInfo> CandidateInfo { get; private set; } = Option.Empty<PublicationInfo>();
    public Option<Data.Dto.Publications.PubDetails> CandidateDetails { get; private set; } = Option.Empty<Data.Dto.Publications.PubDetails>();
    public Option<Domain.Publications.Publication> CandidatePublication { get; private set; } = Option.Empty<Domain.Publications.Publication>();

    public PubListData WithOriginalList([NotNull] PublicationInfo[] originalList)
    {
      PubListData updatedData = (PubListData) MemberwiseClone();
      updatedData.OriginalList = originalList;
      return updatedData;
    }

    public PubListData WithCandidateInfo([NotNull] Option<PublicationInfo> candidateInfo)
    {
      PubListData updatedData = (PubListData) MemberwiseClone();
      updatedData.CandidateInfo = candidateInfo;
      return updatedData;
    }

    public PubListData WithCandidateDetails([NotNull] Option<Data.Dto.Publications.PubDetails> candidateDetails)
    {
      PubListData updatedData = (PubListData) MemberwiseClone();
      updatedData.CandidateDetails = candidateDetails;
      return updatedData;
    }

    public PubListData WithCandidatePublication([NotNull] Option<Domain.Publications.Publication> candidatePublication)
    {
      PubListData updatedData = (PubListData) MemberwiseClone();
      updatedData.CandidatePublication = candidatePublication;
      return updatedData;
    }

    /// <summary>
    /// All three candidate parts are emptied together while OriginalList is kept, so a clear never
    /// leaves part of the old candidate behind.
    /// </summary>
    public PubListData ClearCandidate()
    {
      PubListData updatedData = (PubListData) MemberwiseClone();
      updatedData.CandidateInfo = Option.Empty<PublicationInfo>();
      updatedData.CandidateDetails = Option.Empty<Data.Dto.Publications.PubDetails>();
      updatedData.CandidatePublication = Option.Empty<Domain.Publications.Publication>();
      return updatedData;
    }
  }
}
