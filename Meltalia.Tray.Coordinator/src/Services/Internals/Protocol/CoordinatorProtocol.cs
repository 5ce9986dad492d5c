/*
 * Turns one stream of incoming messages into per-request reply streams and three broadcast streams
 * for the Coordinator service. The constructor splits incoming messages by validity and target
 * user, and feeds valid messages for this user into a router keyed by message Id. Each outgoing
 * request subscribes to that router for its own Id, so its reply reaches it. Valid messages the
 * router reports as having no subscriber are checked by type: "bye", "pub_resp_ack" and
 * "new_pub_notif" go out on subjects, and each "new_pub_notif" is acknowledged before it is
 * republished. All of these subscriptions are held together until Dispose.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Security.Principal;
using Google.Protobuf;
using Meltalia.Tray.Comm.Model;
using Meltalia.Tray.Comm.Parsing;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Data.Operations;
using Meltalia.Tray.Messages;
using Meltalia.Tray.Messages.Interfaces;
using Meltalia.Tray.Utils.Extensions;
using Meltalia.Tray.Utils.Rx;
using NLog;

namespace Meltalia.Tray.Coordinator.Services.Internals.Protocol
{
    internal class CoordinatorProtocol : ICoordinatorProtocol, IDisposable
    {
        /// <summary>
        /// Only GetBranding uses this bounded retry count; every other request method passes
        /// int.MaxValue to WriteEufMessage.
        /// </summary>
        private const int GetBrandingRetryCount = 5;

        private static readonly Logger log = LogManager.GetCurrentClassLogger();
        private readonly Subject<Unit> byeSubject = new Subject<Unit>();
        /// <summary>
        /// Replies are matched to requests by Id. A request subscribes to its own Id, and any
        /// routed value with no subscriber for its Id shows up on ValuesWithoutSubscribers, which
        /// the constructor splits by type.
        /// </summary>
        private readonly IdentifiableValuesRouter<IncomingMessage> incomingMessagesRouter = new IdentifiableValuesRouter<IncomingMessage>();
        private readonly Subject<NewPubNotif> newPublicationSubject = new Subject<NewPubNotif>();
        private readonly Subject<PubRespAck> publicationChangedSubject = new Subject<PubRespAck>();
        /// <summary>
        /// Holds every subscription made in the constructor, so that Dispose can end them all in
        /// one call.
        /// </summary>
        private readonly IDisposable connectionSubscriptions;
        private readonly Func<Guid> guidGenerator;
        private readonly IMessagesManager messagesManager;
        private readonly IScheduler threadPool;
        /// <summary>
        /// Read both when outgoing messages are built and when incoming messages are checked
        /// against the current user.
        /// </summary>
        private readonly Lazy<string> userId;
        private readonly Func<EndpointProto.GenericMessage, IObservable<Unit>> writeMessage;

        public CoordinatorProtocol(IObservable<IncomingMessage> incomingMessages, Func<EndpointProto.GenericMessage, IObservable<Unit>> writeMessage, Func<SecurityIdentifier> userIdProvider, Func<Guid> guidGenerator, IScheduler threadPool, IMessagesManager messagesManager)
        {
            // The provider is not called until the first request is built or the first valid
            // message is checked. Its SecurityIdentifier is turned into its string form once, and
            // that value is reused afterwards.
            userId = new Lazy<string>(() => userIdProvider().ToString());
            this.guidGenerator = guidGenerator;
            this.writeMessage = writeMessage;
            this.threadPool = threadPool;
            this.messagesManager = messagesManager;

            // Subtypes of incoming messages (intersection property)
            var invalidMessages = incomingMessages.Where(incoming => !incoming.IsValid);
            // The invalid, other-user and valid-for-user filters each subscribe to
            // incomingMessages separately when the CompositeDisposable below is built.
            var validMessages = incomingMessages.Where(incoming => incoming.IsValid);
            // A message is from another user only when it has a non-empty UserSid that differs
            // from the current SID, ignoring case.
            var messageFromAnotherUser = validMessages.Where(m => !MessageUserMatchesCurrentUser(m));
            var validMessagesForUser = validMessages.Where(MessageUserMatchesCurrentUser);
            // These are valid messages for this user whose Id had no pending request in the router
            // when they arrived.
            var messagesWithoutRequest = incomingMessagesRouter.ValuesWithoutSubscribers;
            // Only the arrival of a "bye" matters here, so the message is reduced to Unit.Default.
            var byeObs = messagesWithoutRequest.Where(msg => MessageOperations.IncomingMessageHasType(msg, "bye"))
                                               .Select(_ => Unit.Default);
            // Each "pub_resp_ack" that no request is waiting on is parsed with the shared parser
            // and then broadcast. A reply to a pending SendPublicationResponse is routed to that
            // request instead and does not appear here.
            var pubRespAckObs = messagesWithoutRequest.Where(msg => MessageOperations.IncomingMessageHasType(msg, "pub_resp_ack"))
                                                      .Parse<PubRespAck>
                                                      (
                                                          "pub_resp_ack",
                                                          MessageParsers.ParsePublicationResponseAck,
                                                          LogParsingFailure
                                                      );
            // The parsed notification is not broadcast directly; it first goes through
            // AcknowledgeNewPublicationNotification in the subscription below.
            var newPubNotifyObs = messagesWithoutRequest.Where(msg => MessageOperations.IncomingMessageHasType(msg, "new_pub_notif"))
                                                        .Parse<NewPubNotif>
                                                        (
                                                            "new_pub_notif",
                                                            MessageParsers.ParseNewPubNotif,
                                                            LogParsingFailure
                                                        );
            // The subscription that feeds the router comes before the ones that read its
            // ValuesWithoutSubscribers output, so routed values have their consumers connected.
            connectionSubscriptions = new CompositeDisposable
            (
                invalidMessages.Subscribe(LogInvalidMessage),
                messageFromAnotherUser.Subscribe(LogUserMismatch),
                validMessagesForUser.Subscribe
                (
                    m => incomingMessagesRouter.OnNext(m, v => v.Id)
                ),
                byeObs.Do(_ => log.Info("Bye message received"))
                      .Subscribe(byeSubject),
                pubRespAckObs.Do(m =>
                              log.Info
                              (
                                  "Received pub_resp_ack for {request} (broadcasted)",
                                  new{request = m.RequestUuid}
                              ))
                              .Subscribe(publicationChangedSubject),
                newPubNotifyObs.Do(m => LogReceivedMessage(m, "new_pub_notif"))
                               .SelectMany(AcknowledgeNewPublicationNotification)
                               .Subscribe(newPublicationSubject)
            );
        }

        /// <summary>
        /// Emits once for each unsolicited "bye" received while the constructor subscriptions are
        /// active.
        /// </summary>
        public IObservable<Unit> ByeObservable => byeSubject;
        public IObservable<NewPubNotif> NewPublicationObservable => newPublicationSubject;
        public IObservable<PubRespAck> PublicationChangedObservable => publicationChangedSubject;

        /// <summary>
        /// The request is retried with int.MaxValue as the count. The returned stream logs a
        /// successful write or an error, then parses the routed reply as "customization_response".
        /// </summary>
        public IObservable<CustomizationResponse> CustomizationRequest(string hash) => WriteEufMessage(MessageFactory.CreateCustomizationRequest(userId.Value, guidGenerator(), hash), "customization_request", int.MaxValue)
           .Do(_ => log.Debug("Successfully submitted customization request)"), e => log.Error(e, "Submitting customization request failed {e.Message}", e.Message))
           .Parse<CustomizationResponse>
           (
               "customization_response",
               MessageParsers.ParseCustomizationResponse,
               LogParsingFailure
           )
           .Do(m => LogReceivedMessage(m, "customization_response"));

        /// <summary>
        /// Sends a freshly generated Guid with the current user id, and parses the reply routed
        /// back for that request as a PubList.
        /// </summary>
        public IObservable<PubList> GetPublicationList() => WriteEufMessage(MessageFactory.CreateGetPubList(userId.Value, guidGenerator()), "get_pub_list", int.MaxValue)
           .Do(_ => log.Debug("Successfully asked for publication list"), e => log.Error(e, "Asking for publication list failed {e.Message}", e.Message))
           .Parse<PubList>
           (
               "pub_list",
               MessageParsers.ParsePubList,
               LogParsingFailure
           )
           .Do(m => LogReceivedMessage(m, "pub_list"));

        /// <summary>
        /// The caller's requestId goes into the message body, while guidGenerator supplies a
        /// separate new Guid for the message itself.
        /// </summary>
        public IObservable<PubDetails> GetPublicationDetails(string publicationId, string requestId) => WriteEufMessage(MessageFactory.CreateGetPubDetails(userId.Value, guidGenerator(), publicationId, requestId), "get_pub_details", int.MaxValue)
           .Do(_ => log.Debug("Successfully asked for publication details"), e => log.Error(e, "Asking for publication details failed {e.Message}", e.Message))
           .Parse<PubDetails>
           (
               "pub_details",
               MessageParsers.ParsePubDetails,
               LogParsingFailure
           )
           .Do(m => LogReceivedMessage(m, "pub_details"));

        /// <summary>
        /// Branding requests are given GetBrandingRetryCount (5) as the retry count instead of
        /// int.MaxValue; the rest of the chain matches the other requests.
        /// </summary>
        public IObservable<BrandingResponse> GetBranding(string brandingId) => WriteEufMessage(MessageFactory.CreateBrandingRequest(userId.Value, guidGenerator(), brandingId), "branding_request", GetBrandingRetryCount)
           .Do(_ => log.Debug("Successfully asked for branding details"), e => log.Error(e, "Asking for branding details failed {e.Message}", e.Message))
           .Parse<BrandingResponse>
           (
               "branding_response",
               MessageParsers.ParseBranding,
               LogParsingFailure
           )
           .Do(m => LogReceivedMessage(m, "branding_response"));

        public IObservable<PubDef> GetPublicationDefinition(string publicationId) => WriteEufMessage(MessageFactory.CreateGetPubDef(userId.Value, guidGenerator(), publicationId), "get_pub_def", int.MaxValue)
           .Do(_ => log.Debug("Successfully asked for publication definition"), e => log.Error(e, "Asking for publication definition failed {e.Message}", e.Message))
           .Parse<PubDef>
           (
               "pub_def",
               MessageParsers.ParsePubDef,
               LogParsingFailure
           )
           .Do(m => LogReceivedMessage(m, "pub_def"));

        /// <summary>
        /// Ends the constructor subscriptions, so nothing more reaches the router or the three
        /// subjects; the subjects themselves are not completed here.
        /// </summary>
        public void Dispose() => connectionSubscriptions.Dispose();

        /// <summary>
        /// The publication UUID is passed to the linked write as the link id. If the write is
        /// cancelled, WriteEufLinkedMessage yields one message with IsValid false, which the Where
        /// below drops. The caller then sees the stream complete with no PubRespAck instead of
        /// getting an error.
        /// </summary>
        public IObservable<PubRespAck> SendPublicationResponse(string requestId, Response response) => WriteEufLinkedMessage(MessageFactory.CreatePubResp(userId.Value, guidGenerator(), requestId, response), "pub_resp", response.PublicationUuid)
           .Where(message => message.IsValid)
           .Do(_ => log.Debug("Successfully submitted response {requestId}", new {requestId}), e => log.Error(e, "Submitting response failed {e.Message}", e.Message))
           .Parse<PubRespAck>
           (
               "pub_resp_ack",
               MessageParsers.ParsePublicationResponseAck,
               LogParsingFailure
           )
           .Do(m => LogReceivedMessage(m, "pub_resp_ack"));

        /// <summary>
        /// An empty or missing UserSid is treated as addressed to every user. Otherwise the SID
        /// must match the current one, ignoring case.
        /// </summary>
        private bool MessageUserMatchesCurrentUser(IncomingMessage message)
        {
            var id = userId.Value;
            // Reading userId.Value here creates the lazy value before LogUserMismatch interpolates
            // userId. Because of that, the log shows the SID string and not Lazy's text for a
            // value that has not been created.
            return message.UserSid.IsEmpty() || string.Equals(message.UserSid, id, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Only invalid incoming messages reach this, and it logs their ParsingFailure alongside
        /// the original message.
        /// </summary>
        private void LogInvalidMessage(IncomingMessage message) => log.Error("Received invalid message: " + message.ParsingFailure + " (" + message.OriginalMessage.Summarize(500) + ")");

        private void LogUserMismatch(IncomingMessage message) => log.Error($"Received message for a different user, target user is {message.UserSid}, current user is {userId}");

        /// <summary>
        /// Called by Parse when a routed or broadcast message cannot be turned into the expected
        /// type.
        /// </summary>
        private void LogParsingFailure(Exception exception, IncomingMessage message) => log.Error(exception, "Failed to parse incoming message: " + exception.Message + " (" + message.OriginalMessage.Summarize(500) + ")");

        /// <summary>
        /// Like WriteEufMessage, but it goes through WriteLinkedRequest with an extra link id and
        /// has no retry count.
        /// </summary>
        private IObservable<IncomingMessage> WriteEufLinkedMessage(IMessage content, string type, string id)
        {
            LogSendingMessage(content, type);
            // The callback deserializes the MessageInfo from the message being sent to get its Id,
            // then subscribes to the router for replies with that Id. OperationCanceledException
            // is replaced by a single invalid message, so cancellation reaches the caller as a
            // value and not as an error.
            return messagesManager.WriteLinkedRequest(content.Serialize().ToMessage(type, Service.Coordinator), writeMessage, m => incomingMessagesRouter.SubscribeTo(m.Payload.Deserialize<MessageInfo>().Id), threadPool, id)
                                  .Catch<IncomingMessage, OperationCanceledException>(e => Observable.Return(new IncomingMessage {IsValid = false}));
        }

        /// <summary>
        /// WriteEufMessage sends a protocol message.
        /// </summary>
        /// <remarks>
        /// It subscribe to changes about the message id.
        /// </remarks>
        /// <param name="content">The content of the message</param>
        /// <param name="type">The type of the message</param>
        /// <param name="retryCount">Number of message retries</param>
        private IObservable<IncomingMessage> WriteEufMessage(IMessage content, string type, int retryCount = int.MaxValue)
        {
            LogSendingMessage(content, type);
            // The serialized content is wrapped with its type and the Coordinator service before
            // the manager writes it through the writeMessage delegate.
            return messagesManager.WriteRequest(content.Serialize().ToMessage(type, Service.Coordinator), writeMessage, m => incomingMessagesRouter.SubscribeTo(m.Payload.Deserialize<MessageInfo>().Id), threadPool, retryCount);
        }

        /// <summary>
        /// WriteEufMessageAndForget sends a protocol message ignoring any response or error. 
        /// </summary>
        /// <param name="content">The content of the message</param>
        /// <param name="type">The type of the message</param>
        private IObservable<Unit> WriteEufMessageAndForget(IMessage content, string type)
        {
            LogSendingMessage(content, type);
            // No router subscription and no retry count are passed, so no reply to this message is
            // routed back.
            return messagesManager.WriteRequestAndForget(content.Serialize().ToMessage(type, Service.Coordinator), writeMessage);
        }

        /// <summary>
        /// AcknowledgeNewPublicationNotification returns a new IObservable that sends a message to the server for each value emitted by the user defined
        /// IObservable. If subscribed, the return IObservable emits one value for each value emitted by the user defined IObservable.
        /// </summary>
        /// <param name="newPublicationNotif">The new publication notification to be acknowledge</param>
        /// <returns>The original new publication notification</returns>
        /// <remarks>
        /// This method will sent the acknowledgment upon subscription on the returned IObservable. Note please that no response (ack or error) is expected so this is a
        /// potential message lost source on bad network conditions. 
        /// </remarks>
        private IObservable<NewPubNotif> AcknowledgeNewPublicationNotification(NewPubNotif newPublicationNotif) => WriteEufMessageAndForget(MessageFactory.CreateNewPubNotifAck(userId.Value, guidGenerator(), newPublicationNotif.PublicationUuid), "new_pub_notif_ack")
           .Do(_ => log.Info("Sent new_pub_notif_ack for {PubID}", new {PubID = newPublicationNotif.PublicationUuid}))
           .Select(_ => newPublicationNotif);

        /// <summary>
        /// The type is logged at Info, while the full JSON content is logged only at Debug.
        /// </summary>
        private static void LogSendingMessage(IMessage msg, string type)
        {
            log.Info("Sending euf message {type}", new {type});
            log.Debug("Sending euf message with content {0}", msg.ToJson());
        }

        /// <summary>
        /// Used after parsing, so the JSON logged at Debug is the typed message and not the raw
        /// envelope.
        /// </summary>
        private static void LogReceivedMessage(IMessage msg, string type)
        {
            log.Info("Received euf message {type}", new {type});
            log.Debug("Received euf message with content {0}", msg.ToJson());
        }
    }
}
