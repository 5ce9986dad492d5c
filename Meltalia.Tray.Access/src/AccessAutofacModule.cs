/*
 * Builds the Access module's dependency graph: flagged types in this assembly are registered by
 * scanning, then each connection and service is created once and registered as a ready-made
 * instance. The coordinator and remediation services receive the same connection and
 * messages-manager objects that are registered, so every consumer shares them. Connections must
 * therefore be created before the services that take them.
 */
using Autofac;
using Autofac.Builder;
using Autofac.Core;
using Meltalia.Tray.Comm;
using Meltalia.Tray.Comm.Interfaces;
using Meltalia.Tray.Coordinator;
using Meltalia.Tray.Coordinator.Services.Interfaces;
using Meltalia.Tray.Data;
using Meltalia.Tray.Data.Services.Interfaces;
using Meltalia.Tray.Infrastructure.Helpers;
using Meltalia.Tray.Mapping;
using Meltalia.Tray.Mapping.Services.Interfaces;
using Meltalia.Tray.Messages;
using Meltalia.Tray.Messages.Interfaces;
using Meltalia.Tray.Remediation;
using Meltalia.Tray.Remediation.Services.Interfaces;
using Meltalia.Tray.Utils.Autofac;

namespace Meltalia.Tray.Access
{
  /// <summary>
  /// Configuration of Autofac container for Access module
  /// </summary>
  public class AccessAutofacModule : Module
  {
    protected override void Load(ContainerBuilder builder)
    {
      base.Load(builder);

      // Register all types marked for registration in the current assembly
      builder.RegisterAllFlaggedTypesFromAssembly(ThisAssembly);

      // Create instances
      var clientConnection = ConnectionFactory.CreateClientConnection();
      // AsImplementedInterfaces exposes the instance only under its interfaces, so resolving it by
      // concrete type fails.
      builder.RegisterInstance(clientConnection).AsImplementedInterfaces();
      var messagesManager = new MessagesManager();
      builder.RegisterInstance(messagesManager).AsImplementedInterfaces();
      // Created unstarted; AccessModule.Initialize starts it with the per-user pipe name.
      var serverConnection = ConnectionFactory.CreateServerConnection();
      builder.RegisterInstance(serverConnection).AsImplementedInterfaces();

      builder.RegisterInstance(DataServicesFactory.CreateDtoSerializer())
        .AsImplementedInterfaces();
      builder.RegisterInstance(MappingServicesFactory.CreateModelsMapper())
        .AsImplementedInterfaces();
      // GetUserId is passed as a delegate, so the id is read whenever the service invokes it.
      builder.RegisterInstance(CoordinatorServiceFactory.CreateCoordinatorService(clientConnection, UserIdHelpers.GetUserId, messagesManager))
        .AsImplementedInterfaces();
      builder.RegisterInstance(RemediationServiceFactory.CreateRemediationService(serverConnection, UserIdHelpers.GetUserId))
        .AsImplementedInterfaces();
    }
  }
}
