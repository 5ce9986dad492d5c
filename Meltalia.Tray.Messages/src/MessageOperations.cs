/*
 * Filters a stream of incoming messages down to a single header type and parses each match into a
 * typed value. Matches are found by ordinal string comparison. A parse failure of the two expected
 * kinds goes to the caller's callback and yields nothing for that message, so the stream carries
 * on. Any other exception thrown in the SelectMany selector reaches subscribers as OnError and
 * ends the stream.
 */
using Meltalia.Tray.Comm.Model;
using Meltalia.Tray.Data.Exceptions;
using NLog;
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Xml;

namespace Meltalia.Tray.Messages
{
    public static class MessageOperations
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Logs at Debug on every check, including the actual type, the expected type and the
        /// message Id.
        /// </summary>
        public static bool IncomingMessageHasType(this IncomingMessage incoming, string type)
        {
            log.Debug("Checking message type {info}", new { incoming.Header.Type, type, incoming.Id });
            return incoming.Header.Type == type;
        }

        /// <summary>
        /// A single parsed value, or empty when parsing throws an XmlException or a
        /// DeserializationFailedException, so one bad message does not end the stream. Other
        /// exception types still propagate.
        /// </summary>
        private static IObservable<T> ApplyMessageContentParser<T>(this IncomingMessage message, Func<EndpointProto.GenericMessage, T> parser, Action<Exception, IncomingMessage> onException)
        {
            try
            {
                // The parser runs here, inside the try, because Observable.Return takes an already
                // computed value. A throw is therefore caught at this point, not at subscription.
                return Observable.Return(parser(message.ParsedMessage));
            }
            catch (Exception e) when (e is XmlException || e is DeserializationFailedException)
            {
                // The callback runs before the empty result is returned. If the callback itself
                // throws, that exception propagates.
                onException(e, message);
                return Observable.Empty<T>();
            }
        }

        public static IObservable<T> Parse<T>(this IObservable<IncomingMessage> incomingMessages, string type, Func<EndpointProto.GenericMessage, T> parser, Action<Exception, IncomingMessage> onException)
        {
            // Where runs before SelectMany, so the parser only ever sees messages of the requested
            // type.
            return incomingMessages.Where(incoming => incoming.IncomingMessageHasType(type))
                                   .SelectMany(incoming => incoming.ApplyMessageContentParser(parser, onException));
        }
    }
}
