/*
 * Keeps the customization in step with the coordinator by polling it. Start subscribes a timer
 * pipeline in which each tick sends the hash of the provider's current customization to the
 * coordinator. A response whose hash is not empty is mapped from its DTO and handed to the
 * provider, and the next tick then sends the provider's updated hash. The subscription lives in a
 * SerialDisposable, so calling Start again replaces the earlier pipeline, and Dispose ends
 * polling.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Google.Protobuf;
using Meltalia.Tray.Coordinator.Services.Interfaces;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Data.Services.Interfaces;
using Meltalia.Tray.Domain.Customization;
using Meltalia.Tray.Mapping.Services.Interfaces;
using Meltalia.Tray.Publication.Properties;
using Meltalia.Tray.Publication.Services.Interfaces;
using Meltalia.Tray.Utils.Autofac;
using Meltalia.Tray.Utils.Helpers;
using Meltalia.Tray.Utils.Schedulers.Markers;
using NLog;

namespace Meltalia.Tray.Publication.Services
{
  [RegisterAsImplementedInterfaces(IsSingleton = true)]
  internal class CoordinatorCustomizationManager : ICoordinatorCustomizationManager
  {
    [NotNull] private readonly ICoordinatorService coordinatorService;
    [NotNull] private readonly ICustomizationProvider customizationProvider;
    [NotNull] private readonly IModelsMapper modelsMapper;
    /// <summary>
    /// Holds the single live polling subscription. Assigning a new one disposes the previous one,
    /// and after Dispose any later assignment is disposed at once.
    /// </summary>
    [NotNull] private readonly SerialDisposable sendingSubscription = new SerialDisposable();
    [NotNull] private readonly IThreadPoolScheduler threadPoolScheduler;

    public CoordinatorCustomizationManager([NotNull] ICoordinatorService coordinatorService,
      [NotNull] ICustomizationProvider customizationProvider,
      [NotNull] IDtoSerializer serializer,
      [NotNull] IModelsMapper modelsMapper,
      [NotNull] IThreadPoolScheduler threadPoolScheduler)
    {
      this.coordinatorService = coordinatorService;
      this.customizationProvider = customizationProvider;
      this.modelsMapper = modelsMapper;
      this.threadPoolScheduler = threadPoolScheduler;
    }

    public void Start()
    {
      StartSendingAndObservingCustomizationRequests();
    }

    private void StartSendingAndObservingCustomizationRequests()
    {
      // StartWith(-1) sends the first request on subscribe instead of one interval later. Switch
      // drops a request that is still pending when the next tick starts another, so an older reply
      // never arrives after a newer request has gone out.
      sendingSubscription.Disposable = Observable.Interval(Settings.Default.CustomizationRequestInterval, threadPoolScheduler)
        .StartWith(-1)
        // A failed request (the protocol logs it) ends only itself; the next interval asks again.
        .Select(_ => coordinatorService.CustomizationRequest(customizationProvider.Customization.Hash)
                                       .Catch(Observable.Empty<CustomizationResponse>()))
        .Switch()
        .Where(c => c.Customization.Hash != "")
        .Do(_ => log.Info("New Customization response, applying it."))
        .Subscribe(c => customizationProvider.SanitizeAndSetCustomization(modelsMapper.MapCustomizationFromCustomizationDto(c.Customization)));
    }

    #region IDisposable

    public void Dispose()
    {
      sendingSubscription.Dispose();
    }
    #endregion

    private static readonly Logger log = LogManager.GetCurrentClassLogger();
  }
}
