/*
 * Supplies the current local time from the system clock, registered as a single shared instance.
 */
namespace Meltalia.Tray.Domain.Prioritizer {
  using System;
  using Meltalia.Tray.Utils.Autofac;

  [RegisterAsImplementedInterfaces(IsSingleton = true)]
  public class CurrentTimeProvider : ICurrentTimeProvider {
    public DateTime CurrentTime => DateTime.Now;
  }
}
