/*
 * Sends requests through the WriteRequest extensions and adds tracking for linked requests. Each
 * identifier maps to the Id of the latest request written under it, so a newer request replaces
 * the older one. For example, if "x" first maps to A and then to B, ShouldRetry(A) turns false and
 * ShouldRetry(B) stays true.
 */
using Meltalia.Tray.Comm.Model;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Data.Operations;
using Meltalia.Tray.Messages.Interfaces;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;

namespace Meltalia.Tray.Messages
{
    public class MessagesManager : IMessagesManager
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Maps a caller identifier to a message Id. Entries are added or overwritten here and
        /// never removed.
        /// </summary>
        private readonly Dictionary<string, string> linkedRequests = new Dictionary<string, string>();

        public IObservable<IncomingMessage> WriteLinkedRequest(EndpointProto.GenericMessage request,
                                                               Func<EndpointProto.GenericMessage, IObservable<Unit>> writeMessage,
                                                               Func<EndpointProto.GenericMessage, IObservable<IncomingMessage>> subscribeToResponse,
                                                               IScheduler timerScheduler,
                                                               string identifier)
        {
            // Reads the Id by deserializing the payload as MessageInfo, and records it before the
            // write starts.
            linkedRequests[identifier] = request.Payload.Deserialize<MessageInfo>().Id;
            // Passes int.MaxValue where WriteRequest passes the caller's count. ShouldRetry
            // replaces the always-true predicate.
            return request.WriteRequest(writeMessage, subscribeToResponse, ShouldRetry, timerScheduler, int.MaxValue);
        }

        private bool ShouldRetry(string id)
        {
            // A linear search over all stored Ids. It returns true when the Id is the current
            // value for any identifier.
            var isLast = linkedRequests.Values.Contains(id);
            log.Debug("Checking if {id} should be sent again, answer is {isLast}", id, isLast);
            return isLast;
        }

        public IObservable<IncomingMessage> WriteRequest(EndpointProto.GenericMessage request,
                                                         Func<EndpointProto.GenericMessage, IObservable<Unit>> writeMessage,
                                                         Func<EndpointProto.GenericMessage, IObservable<IncomingMessage>> subscribeToResponse,
                                                         IScheduler timerScheduler,
                                                         int retryCount)
        {
            // Every attempt is allowed by the predicate, so retryCount alone governs resending.
            return request.WriteRequest(writeMessage, subscribeToResponse, _ => true, timerScheduler, retryCount);
        }

        public IObservable<Unit> WriteRequestAndForget(EndpointProto.GenericMessage request, Func<EndpointProto.GenericMessage, IObservable<Unit>> writeMessage)
        {
            return request.WriteRequestAndForget(writeMessage);
        }
    }
}
