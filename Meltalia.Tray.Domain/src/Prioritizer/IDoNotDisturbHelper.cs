/*
 * Contract that reports whether the reminder, do-not-disturb and non-negotiable protection periods
 * have elapsed, records viewed publications, and cleans its registry against a list of
 * publications to keep.
 */
using JetBrains.Annotations;
using Meltalia.Tray.Domain.Publications;

namespace Meltalia.Tray.Domain.Prioritizer
{
    public interface IDoNotDisturbHelper
    {
        bool IsReminderFrequencyPeriodEllapsed(PublicationInfo publicationInfo);
        bool IsDoNotDisturbPeriodEllapsed { get; }
        bool IsNonNegotiableProtectionPeriodEllapsed { get; }
        void RegisterPublicationViewed(Publication publication);
        void CleanRegistry(PublicationInfo[] publicationToKeep);
    }
}
