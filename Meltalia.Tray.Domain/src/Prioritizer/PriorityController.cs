/*
 * Picks which publication to notify next. Publications whose reminder frequency has not elapsed
 * are dropped, and while either quiet period is running only Urgent ones remain. The survivors are
 * sorted so that the preferred one comes last.
 */
namespace Meltalia.Tray.Domain.Prioritizer {
  using System.Collections.Generic;
  using System.Linq;
  using Meltalia.Tray.Data.Dto.Publications;
  using Meltalia.Tray.Domain.Publications;
  using Meltalia.Tray.Utils.Autofac;
  using Meltalia.Tray.Utils.Options;
  using NLog;

  [RegisterAsImplementedInterfaces(IsSingleton = true)]
  public class PriorityController : IPriorityController {
    public PriorityController(IDoNotDisturbHelper doNotDisturbHelper) {
      this.doNotDisturbHelper = doNotDisturbHelper;
    }

    public Option<PublicationInfo> GetCandidate(PublicationInfo[] publicationInfos) {
      var candidates = Filter(publicationInfos);
      var prioritizedCandidates = Prioritize(candidates);
      // The winner is the last element after sorting; an empty option is returned when nothing
      // passes the filter.
      var bestCandidate = prioritizedCandidates.LastAsOption();
      log.Debug("Chosen candidate {pub}", bestCandidate.Select(c => (c.PublicationId, c.RequestId)));
      return bestCandidate;
    }

    internal PublicationInfo[] Filter(PublicationInfo[] publicationInfos) {
      var readyForNotificationPublications = publicationInfos.Where(doNotDisturbHelper.IsReminderFrequencyPeriodEllapsed).ToList();
      LogPubList("RFP filtered PubList:", readyForNotificationPublications);

      var filteredPublications = readyForNotificationPublications;
      // While either quiet period is still running, only Urgent publications may pass; other
      // priorities wait.
      if (!doNotDisturbHelper.IsDoNotDisturbPeriodEllapsed || !doNotDisturbHelper.IsNonNegotiableProtectionPeriodEllapsed) {
        filteredPublications = readyForNotificationPublications.Where(pub => pub.Priority == PriorityLevel.Urgent).ToList();
      }

      LogPubList("DnD Filtered PubList:", filteredPublications);

      return filteredPublications.ToArray();
    }

    internal PublicationInfo[] Prioritize(PublicationInfo[] publicationInfos) {
      var sortedPublicationsInfo = publicationInfos.ToList();
      // List.Sort is not stable, so publications with the same priority and timestamp can end up
      // in either order.
      sortedPublicationsInfo.Sort(PublicationsInfoCompare);
      LogPubList("Sorted PubList:", sortedPublicationsInfo);

      return sortedPublicationsInfo.ToArray();
    }

    private static void LogPubList(string description, IEnumerable<PublicationInfo> publicationInfos) {
      // Guarded so the list is not walked when debug logging is off.
      if (log.IsDebugEnabled) {
        log.Debug(description);
        publicationInfos.ForEach(pub => log.Debug("{pub info}", (pub.PublicationId, pub.RequestId, pub.Priority)));
      }
    }

    /// <summary>
    /// Urgent always sorts after other priorities, so it wins. Among Urgent the newest request sorts
    /// last; among the other priorities, equal or not, the oldest sorts last.
    /// </summary>
    private static int PublicationsInfoCompare(PublicationInfo lhs, PublicationInfo rhs) {
      // Example: Urgent requests at 10:00 and 11:00 plus a Normal at 9:00 sort as Normal, Urgent
      // 10:00, Urgent 11:00, so the 11:00 Urgent is chosen.
      if (lhs.Priority == rhs.Priority) {
        if (lhs.Priority == PriorityLevel.Urgent) {
          return lhs.RequestTimestamp.CompareTo(rhs.RequestTimestamp);
        }

        return rhs.RequestTimestamp.CompareTo(lhs.RequestTimestamp);
      }

      // A positive result places lhs after rhs.
      if (lhs.Priority == PriorityLevel.Urgent) {
        return 1;
      }

      return rhs.Priority == PriorityLevel.Urgent ? -1 : rhs.RequestTimestamp.CompareTo(lhs.RequestTimestamp);
    }

    private static readonly Logger log = LogManager.GetCurrentClassLogger();
    private readonly IDoNotDisturbHelper doNotDisturbHelper;
  }
}
