/*
 * Assembles a publication flow from a state machine and an operations object that holds the
 * presenter, feed and both schedulers, links the two both ways, and returns the machine as the
 * flow.
 */
namespace Meltalia.Tray.Domain.Flow {
  using System.Reactive.Concurrency;
  using Internal;
  using Meltalia.Tray.Domain.Feeds;

  public static class PublicationFlowFactory {
    public static IPublicationFlow CreateFlow(IPublicationPresenterOperations presenter, IPublicationsFeed feed, IScheduler timerScheduler, IScheduler dispatcherScheduler) {
      var stateMachine = new PublicationFlowStateMachine();
      var flowOperations = new PublicationFlowOperations(presenter, stateMachine, feed, timerScheduler, dispatcherScheduler);
      // The operations already hold the machine, so states can be configured only once both
      // objects exist.
      stateMachine.ConfigureStatesWith(flowOperations);
      return stateMachine;
    }
  }
}
