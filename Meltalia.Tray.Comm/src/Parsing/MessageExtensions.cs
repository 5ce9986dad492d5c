/*
 * Turns raw pipe bytes into IncomingMessage records and wraps outgoing payloads in GenericMessage
 * envelopes. ParseMessage deserializes the envelope, checks its version against the header's
 * service, then reads the payload's MessageInfo for Id and UserSid. Each handled failure becomes
 * an invalid IncomingMessage that carries the raw bytes and a reason instead of throwing.
 * ToMessage writes service names lower-case, and HasValidVersion matches them without regard to
 * case.
 */
using EndpointProto;
using Google.Protobuf;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Data.Exceptions;
using Meltalia.Tray.Comm.Model;
using Meltalia.Tray.Data.Operations;
using NLog;


namespace Meltalia.Tray.Comm.Parsing
{
    /// <summary>
    /// Utilities for parsing and dealing with message types
    /// </summary>
    public static class MessageExtensions
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Callers must check IsValid first, because ParsedMessage, Header, Id and UserSid stay
        /// null on every failure path.
        /// </summary>
        public static IncomingMessage ParseMessage(this ByteString message)
        {
            try
            {
                var generic = message.Deserialize<GenericMessage>();
                log.Debug("Parsed generic message {info}",
                    new
                    {
                        generic.Version
                    });
                // The version check runs before the payload is read, so a message whose service is
                // neither euf nor system is reported as "Invalid version" whatever its version
                // number.
                if (!generic.HasValidVersion())
                {
                    throw new System.FormatException();
                }
                var info = generic.Payload.Deserialize<MessageInfo>();
                return new IncomingMessage
                {
                    IsValid = true,
                    OriginalMessage = message,
                    ParsedMessage = generic,
                    Header = generic.Header.Deserialize<Header>(),
                    Id = info.Id,
                    UserSid = info.UserSid
                };
            }
            catch (DeserializationFailedException e)
            {
                return CreateInvalidIncomingMessage(message, e.Message);
            }
            catch (System.FormatException)
            {
                return CreateInvalidIncomingMessage(message, "Invalid version");
            }
            catch (System.ArgumentException)
            {
                return CreateInvalidIncomingMessage(message, "Unknown service");
            }
            
        }

        private static IncomingMessage CreateInvalidIncomingMessage(ByteString str, string failure)
        {
            return new IncomingMessage
            {
                IsValid = false,
                ParsingFailure = failure,
                OriginalMessage = str
            };
        }

        /// <summary>
        /// Example: Service.Euf with type t gives a header with Service "euf" and Type t. Version
        /// is CurrentSystemVersion for every service.
        /// </summary>
        public static GenericMessage ToMessage(this ByteString content, string type, Service service)
        {
            return new GenericMessage
            {
                Header = new Header { Service = service.ToString().ToLowerInvariant(), Type = type }.ToByteString(),
                Payload = content,
                Version = MessagesConst.CurrentSystemVersion
            };
        }

        /// <summary>
        /// Returns true only for the service euf with the Euf version or the service system with
        /// the system version. Every other service returns false.
        /// </summary>
        private static bool HasValidVersion(this GenericMessage message)
        {
            var header = message.Header.Deserialize<Header>();
#pragma warning disable 162
            // The anonymous object is built before Debug is called, so the payload is deserialized
            // here even when debug logging is off, and a bad payload can fail at this step.
            log.Debug("Cheking version for message {version}",
                new
                {
                    Id = message.Payload.Deserialize<MessageInfo>().Id,
                    header.Service,
                    message.Version,
                    expected = header.Service == Service.Euf.ToString() ? MessagesConst.CurrentEufVersion : MessagesConst.CurrentSystemVersion
                });
            bool checkEufVersion = header.Service.Equals(Service.Euf.ToString(), System.StringComparison.OrdinalIgnoreCase) 
                && message.Version == MessagesConst.CurrentEufVersion;
            bool checkSystemVersion = header.Service.Equals(Service.System.ToString(), System.StringComparison.OrdinalIgnoreCase) 
                && message.Version == MessagesConst.CurrentSystemVersion;
#pragma warning restore 162
            return checkEufVersion || checkSystemVersion;
        }

        /// <summary>
        /// Euf maps to the Euf version. System and every other value, Coordinator included, fall
        /// through to the system version.
        /// </summary>
        public static int ToVersion(this Service service)
        {
            switch (service)
            {
                case Service.Euf:
                    return MessagesConst.CurrentEufVersion;
                case Service.System:
                default:
                    return MessagesConst.CurrentSystemVersion;
            }
        }

    }
}
