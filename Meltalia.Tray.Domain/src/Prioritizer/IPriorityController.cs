/*
 * Picks at most one candidate from a non-null array of publication infos, and returns an empty
 * Option when none is chosen.
 */
using Meltalia.Tray.Domain.Publications;
using JetBrains.Annotations;
using Meltalia.Tray.Utils.Options;

namespace Meltalia.Tray.Domain.Prioritizer
{
    public interface IPriorityController
    {
        Option<PublicationInfo> GetCandidate([NotNull] PublicationInfo[] publicationInfos);
    }
}
