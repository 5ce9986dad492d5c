/*
 * Provides the single entry point that builds the coordinator service from a connection, a
 * user-identifier provider and a messages manager, returning it only through its interface because
 * the concrete class is internal.
 */
using System;
using Meltalia.Tray.Comm.Interfaces;
using Meltalia.Tray.Coordinator.Services.Interfaces;
using Meltalia.Tray.Coordinator.Services.Internals;
using Meltalia.Tray.Messages.Interfaces;

namespace Meltalia.Tray.Coordinator
{
    public static class CoordinatorServiceFactory
    {
        public static ICoordinatorService CreateCoordinatorService(IClientConnection connection, Func<System.Security.Principal.SecurityIdentifier> userIdProvider, IMessagesManager messagesManager)
        {
            return new CoordinatorService(connection, userIdProvider, messagesManager);
        }
    }
}
