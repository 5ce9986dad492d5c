/*
 * Declares how requests are sent. The caller passes the transport in as delegates: one writes a
 * GenericMessage and one subscribes to its responses. A scheduler is also passed for timing, so an
 * implementation needs no connection of its own. There are three sending modes: linked by an
 * identifier, with a retry count, or written without awaiting any response.
 */
using Meltalia.Tray.Comm.Model;
using System;
using System.Reactive;
using System.Reactive.Concurrency;

namespace Meltalia.Tray.Messages.Interfaces
{
    public interface IMessagesManager
    {
        /// <summary>
        /// Takes a string identifier in place of a retry count, so later requests under the same
        /// identifier can be tied to this one.
        /// </summary>
        IObservable<IncomingMessage> WriteLinkedRequest(EndpointProto.GenericMessage request,
                                                        Func<EndpointProto.GenericMessage, IObservable<Unit>> writeMessage,
                                                        Func<EndpointProto.GenericMessage, IObservable<IncomingMessage>> subscribeToResponse,
                                                        IScheduler timerScheduler,
                                                        string identifier);

        /// <summary>
        /// The retryCount sets how many attempts the write may take.
        /// </summary>
        IObservable<IncomingMessage> WriteRequest(EndpointProto.GenericMessage request,
                                                  Func<EndpointProto.GenericMessage, IObservable<Unit>> writeMessage,
                                                  Func<EndpointProto.GenericMessage, IObservable<IncomingMessage>> subscribeToResponse,
                                                  IScheduler timerScheduler,
                                                  int retryCount);

        /// <summary>
        /// Yields only the write's completion signal, with no response subscription.
        /// </summary>
        IObservable<Unit> WriteRequestAndForget(EndpointProto.GenericMessage request, Func<EndpointProto.GenericMessage, IObservable<Unit>> writeMessage);
    }
}
