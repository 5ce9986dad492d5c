using System;
using System.Reactive.Linq;
using Microsoft.Practices.Composite.Modularity;
using Meltalia.Tray.Comm.Interfaces;
using Meltalia.Tray.Infrastructure;
using Meltalia.Tray.Infrastructure.Helpers;
using Meltalia.Tray.Infrastructure.Services;
using NLog;

namespace Meltalia.Tray.Access
{
  /// <summary>
  /// Module intended to build environment regarding the status of current user -
  /// event subscriptions, instances of view models, etc.
  /// </summary>
  /// <remarks>
  /// Module is initialized only within the coordinator portion of application.
  /// </remarks>
  [Module(ModuleName = "Access")]
  [ModuleTypes(typeof(AccessAutofacModule))]
  public class AccessModule : IModule
  {
    public AccessModule(
      IServerConnection serverConnection,
      IClientConnection clientConnection,
      IRuntimeSettings runtimeSettings)
    {
      this.serverConnection = serverConnection;
      this.clientConnection = clientConnection;
      this.runtimeSettings = runtimeSettings;
    }

    public void Initialize()
    {
      // Outside coordinator mode neither pipe is opened nor connected, and no shutdown on lost
      // connection is wired.
      if (runtimeSettings.Mode != RuntimeModes.Coordinator)
      {
        return;
      }

      // The pipe name carries the user id, so each user gets a distinct remediation pipe, e.g. id
      // 42 gives "Meltalia.Tray.Remediation.42".
      serverConnection.Start(string.Format(RemediationPipeNameFormat, UserIdHelpers.GetUserIdString()));
      clientConnection.Connect(runtimeSettings.PipeName);

      // The error is logged and shutdown runs on the dispatcher thread, since ConnectionLost may
      // fire from another thread; every loss event triggers shutdown.
      clientConnection.ConnectionLost.ObserveOnDispatcher()
        .Do(
          unused =>
            {
              log.Error("Connection with coordinator lost, shutting down application.");
            })
        .Subscribe(
          unused => ApplicationShutdownHelpers.ShutdownApplication());
    }

    private readonly IServerConnection serverConnection;
    private readonly IClientConnection clientConnection;
    private readonly IRuntimeSettings runtimeSettings;
    private static readonly Logger log = LogManager.GetCurrentClassLogger();

    private const string RemediationPipeNameFormat = "Meltalia.Tray.Remediation.{0}";
  }
}
