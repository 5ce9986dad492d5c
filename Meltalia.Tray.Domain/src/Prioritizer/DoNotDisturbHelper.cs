/*
 * Decides from stored timestamps whether a publication is due for another reminder and whether the
 * quiet periods after viewing Normal and Urgent publications are over. Viewing a publication
 * stores the current time under its request id and under its priority name. Each check subtracts a
 * stored time from now and compares the result with the publication's frequency or with a
 * configured period.
 */
namespace Meltalia.Tray.Domain.Prioritizer {
  using System;
  using System.Linq;
  using Customization;
  using Meltalia.Tray.Data.Dto.Publications;
  using Meltalia.Tray.Domain.Publications;
  using Meltalia.Tray.Utils.Autofac;
  using Meltalia.Tray.Utils.Options;
  using NLog;
  using Publication = Meltalia.Tray.Domain.Publications.Publication;

  [RegisterAsImplementedInterfaces(IsSingleton = true)]
  public class DoNotDisturbHelper : IDoNotDisturbHelper {
    private static readonly Logger log = LogManager.GetCurrentClassLogger();
    private readonly IDatesStore datesStore;
    private readonly ICurrentTimeProvider currentTimeProvider;
    private readonly ICustomizationProvider customizationProvider;
    /// <summary>
    /// Lets a check that runs slightly early still pass. Example: with a frequency of 1 hour, 59:56
    /// elapsed becomes 60:01 and counts as elapsed.
    /// </summary>
    private static readonly TimeSpan ToleranceForEarlyScheduling = TimeSpan.FromSeconds(5);

    public DoNotDisturbHelper(IDatesStore datesStore, ICurrentTimeProvider currentTimeProvider, ICustomizationProvider customizationProvider) {
      this.datesStore = datesStore;
      this.currentTimeProvider = currentTimeProvider;
      this.customizationProvider = customizationProvider;
    }

    public bool IsReminderFrequencyPeriodEllapsed(PublicationInfo publicationInfo) {
      var elapsedTime = currentTimeProvider.CurrentTime - ReadFromRegistry(publicationInfo.RequestId) + ToleranceForEarlyScheduling;
      var result = elapsedTime >= publicationInfo.Frequency.ToTimeSpan();
      log.Info("Computing Reminder frequency: {info}", (publicationInfo.PublicationId, publicationInfo.RequestId, publicationInfo.Frequency, elapsedTime, result));
      return result;
    }

    public bool IsDoNotDisturbPeriodEllapsed {
      get {
        // Quiet period after any Normal publication is viewed, stored under the key "Normal".
        var elapsedTime = currentTimeProvider.CurrentTime - ReadFromRegistry(PriorityLevel.Normal);
        var result = elapsedTime >= customizationProvider.Customization.DoNotDisturbPeriod;
        log.Debug("Computing Do-not-Disturb period: {info}", (customizationProvider.Customization.DoNotDisturbPeriod, elapsedTime, result));
        return result;
      }
    }

    public bool IsNonNegotiableProtectionPeriodEllapsed {
      get {
        // Quiet period after an Urgent publication is viewed, stored under the key "Urgent".
        var elapsedTime = currentTimeProvider.CurrentTime - ReadFromRegistry(PriorityLevel.Urgent);
        var result = elapsedTime >= customizationProvider.Customization.NonNegotiableProtectionPeriod;
        log.Debug("Computing Non-Negotiable-Protection-Period period: {info}", (customizationProvider.Customization.NonNegotiableProtectionPeriod, elapsedTime, result));
        return result;
      }
    }

    public void RegisterPublicationViewed(Publication publication) {
      WriteToRegistry(publication.RequestId);
      // Both keys get the same current time. Any priority is written, but only the Normal and
      // Urgent keys are read back.
      WriteToRegistry(publication.Definition.Priority);
    }

    /// <summary>
    /// A request id that is dropped here reads as missing later, so its reminder frequency counts
    /// as elapsed again.
    /// </summary>
    public void CleanRegistry(PublicationInfo[] publicationToKeep) {
      // The Normal and Urgent keys are always kept so quiet periods survive cleanup.
      datesStore.KeepOnly(publicationToKeep.Select(p => p.RequestId).Concat(new[] {PriorityLevel.Normal.ToString(), PriorityLevel.Urgent.ToString()}).ToArray());
    }

    private DateTime ReadFromRegistry(PriorityLevel priority) => ReadFromRegistry(priority.ToString());

    private DateTime ReadFromRegistry(string id) {
      // A missing id reads as DateTime.MinValue, which makes the elapsed time huge, so anything
      // never recorded counts as elapsed.
      var timeRead = datesStore.Retrieve(id).ValueOr(DateTime.MinValue);
      log.Debug("Read from registry: {info}", (id, timeRead));
      return timeRead;
    }

    private void WriteToRegistry(PriorityLevel priority) => WriteToRegistry(priority.ToString());

    private void WriteToRegistry(string id) {
      var timeToWrite = currentTimeProvider.CurrentTime;
      datesStore.Store(id, timeToWrite);
      log.Debug("Write to registry: {info}", (id, timeToWrite));
    }
  }
}
