/*
 * Public implementation of the remediation service, which builds its protocol over the
 * connection's incoming stream and write function and uses Guid.NewGuid for message ids. Show
 * definitions and responses pass straight through to the protocol, and connection loss comes
 * directly from the connection.
 */
using Meltalia.Tray.Comm.Interfaces;
using Meltalia.Tray.Comm.Model;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Remediation.Services.Interfaces;
using Meltalia.Tray.Remediation.Services.Internals.Protocol;
using System;
using System.Reactive;
using System.Security.Principal;

namespace Meltalia.Tray.Remediation.Services.Internals
{
    class RemediationService : IRemediationService
    {
        readonly IRemediationProtocol remediationProtocol;
        readonly IServerConnection serverConnection;

        public RemediationService(IServerConnection serverConnection, Func<SecurityIdentifier> userIdProvider)
        {
            this.serverConnection = serverConnection;
            remediationProtocol = new RemediationProtocol(serverConnection.Incoming, serverConnection.Write, userIdProvider, Guid.NewGuid);
        }

        public void Dispose()
        {
            // Only the protocol is disposed; the server connection is passed in from outside and
            // stays open for its owner.
            remediationProtocol.Dispose();
        }

        public IObservable<ShowDef> ShowDefinitionObservable => remediationProtocol.ShowDefinitionObservable;

        public IObservable<Unit> ConnectionLost => serverConnection.ConnectionLost;

        public IObservable<Unit> SendResponse(string requestId, Response response)
        {
            return remediationProtocol.SendResponse(requestId,response);
        }
    }
}
