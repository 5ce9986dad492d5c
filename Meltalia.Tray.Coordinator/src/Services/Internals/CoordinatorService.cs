/*
 * Turns a client connection into the coordinator API by building one protocol object in the
 * constructor and passing every observable property and request method straight through to it. The
 * connection's incoming stream and write method, a GUID generator, the thread-pool scheduler and
 * the messages manager all go to that protocol, which holds the actual request and notification
 * logic. Disposing the service disposes that protocol.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Subjects;
using Google.Protobuf;
using Meltalia.Tray.Comm.Interfaces;
using Meltalia.Tray.Coordinator.Services.Interfaces;
using Meltalia.Tray.Coordinator.Services.Internals.Protocol;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Messages.Interfaces;
using Meltalia.Tray.Utils;
using CustomizationResponse = Meltalia.Tray.Data.Dto.Publications.CustomizationResponse;

namespace Meltalia.Tray.Coordinator.Services.Internals
{
    internal class CoordinatorService : ICoordinatorService, IDisposable
    {
        private readonly ICoordinatorProtocol coordinatorProtocol;

        public CoordinatorService(IClientConnection connection, Func<System.Security.Principal.SecurityIdentifier> userIdProvider, IMessagesManager messagesManager)
        {
            // Guid.NewGuid is passed as a method group rather than a value, so the protocol can
            // draw a new identifier each time it calls it.
            coordinatorProtocol = new CoordinatorProtocol(connection.Incoming, connection.Write, userIdProvider, Guid.NewGuid, Scheduler.ThreadPool, messagesManager);
        }

        #region ICoordinatorService

        /// <summary>
        /// These properties read the protocol's observables on each access and subscribe to nothing
        /// themselves.
        /// </summary>
        public System.IObservable<System.Reactive.Unit> ByeObservable => coordinatorProtocol.ByeObservable;
        public System.IObservable<PubRespAck> PublicationChangedObservable => coordinatorProtocol.PublicationChangedObservable;
        public System.IObservable<NewPubNotif> NewPublicationObservable => coordinatorProtocol.NewPublicationObservable;

        /// <summary>
        /// Each request method returns the protocol's observable unchanged, so the protocol alone
        /// decides when the request is written and how replies arrive.
        /// </summary>
        public System.IObservable<CustomizationResponse> CustomizationRequest(string hash) { return coordinatorProtocol.CustomizationRequest(hash); }
        public System.IObservable<PubList> GetPublicationList() { return coordinatorProtocol.GetPublicationList(); }
        public System.IObservable<PubDetails> GetPublicationDetails(string publicationId, string requestId) { return coordinatorProtocol.GetPublicationDetails(publicationId, requestId); }
        public System.IObservable<BrandingResponse> GetBranding(string brandingId) { return coordinatorProtocol.GetBranding(brandingId); }
        public System.IObservable<PubDef> GetPublicationDefinition(string publicationId) { return coordinatorProtocol.GetPublicationDefinition(publicationId); }
        public System.IObservable<PubRespAck> SendPublicationResponse(string requestId, Response response) { return coordinatorProtocol.SendPublicationResponse(requestId, response); }

        public void Dispose() { coordinatorProtocol.Dispose(); }
        #endregion
    }
}
