/*
 * Turns raw incoming server messages into a stream of show definitions, and turns responses into
 * pub_resp messages written back to the server. The constructor subscribes at once, filtering and
 * parsing messages and forwarding each result into a subject that callers observe. Each outgoing
 * response is built with the user id and a new Guid, serialized, wrapped for the RA coordinator
 * service and handed to the injected write function.
 */
using Google.Protobuf;
using EndpointProto;
using Meltalia.Tray.Comm.Model;
using Meltalia.Tray.Comm.Parsing;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Data.Operations;
using Meltalia.Tray.Messages;
using Meltalia.Tray.Utils.Extensions;
using NLog;
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive;
using System.Security.Principal;

namespace Meltalia.Tray.Remediation.Services.Internals.Protocol
{
    class RemediationProtocol : IRemediationProtocol
    {
        static readonly Logger log = LogManager.GetCurrentClassLogger();
        readonly Func<GenericMessage,IObservable<Unit>> writeMessage;
        readonly Subject<ShowDef> showDefinitionSubject;
        readonly IDisposable incomingMessagesSubscription;
        /// <summary>
        /// Resolved on first use, so the provider runs at most once per instance, on the first
        /// SendResponse; if it throws, Lazy caches that exception and rethrows it on later calls.
        /// </summary>
        readonly Lazy<string> userId;
        readonly Func<Guid> guidGenerator;

        public RemediationProtocol(IObservable<IncomingMessage> incomingMessages, Func<GenericMessage, IObservable<Unit>> writeMessage, Func<SecurityIdentifier> userIdProvider, Func<Guid> guidGenerator)
        {
            this.guidGenerator = guidGenerator;
            showDefinitionSubject = new Subject<ShowDef>();
            userId = new Lazy<string>(() => userIdProvider().ToString());
            this.writeMessage = writeMessage;
            // Only valid "show_def" messages are parsed; messages that fail to parse are logged and
            // skipped, so the stream carries on.
            incomingMessagesSubscription = incomingMessages
                .Where(m => m.IsValid)
                .Where(msg => msg.IncomingMessageHasType("show_def"))
                .Parse("show_def", MessageParsers.ParseShowDef, LogParsingFailure)
                .Do(m => LogReceivedMessage(m, "show_def"))
                .Subscribe(showDef => showDefinitionSubject.OnNext(showDef));
        }

        public void Dispose()
        {
            // The subscription is disposed first so no message reaches the subject after the
            // subject is disposed, which would throw ObjectDisposedException.
            incomingMessagesSubscription.Dispose();
            showDefinitionSubject.Dispose();
        }

        /// <summary>
        /// A hot subject: subscribers get only the show definitions parsed after they subscribe.
        /// </summary>
        public IObservable<ShowDef> ShowDefinitionObservable => showDefinitionSubject;

        public IObservable<Unit> SendResponse(string requestId, Response response)
        {
            // Each call takes a fresh id from guidGenerator, so two responses to the same request
            // id still carry different ids.
            IMessage payload = MessageFactory.CreatePubResp(userId.Value, guidGenerator.Invoke(), requestId, response);
            // Do only logs here; errors still reach the subscriber.
            return WriteEufMessageAndForget(payload, "pub_resp")
                .Do(_ => log.Debug("Successfully submitted response"),
                    e => log.Error(e, "Submitting response failed {message}", e.Message));
        }

        void LogParsingFailure(Exception exception, IncomingMessage message) =>
            log.Error(exception, "Failed to parse incoming message: " + message.OriginalMessage.Summarize(500));

        private IObservable<Unit> WriteEufMessageAndForget(IMessage content, string type)
        {
            LogSendingMessage(content, type);
            return RequestOperations.WriteRequestAndForget(SerializationOperations.Serialize(content).ToMessage(type, Service.RaCoardinatorController), writeMessage);
        }

        static void LogSendingMessage(IMessage msg, string type)
        {
            // The message type is logged at Info, while the full JSON content is logged only at
            // Debug.
            log.Info("Sending euf message to RA {type}", new { type });
            log.Debug("Sending euf message to RA with content {0}", msg.ToJson());
        }

        static void LogReceivedMessage(IMessage msg, string type)
        {
            log.Info("Received euf message from RA {type}", new { type });
            log.Debug("Received euf message from RA with content {0}", msg.ToJson());
        }
    }
}
