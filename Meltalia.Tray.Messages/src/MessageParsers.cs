/*
 * Eight extension methods each read a received message's Payload and pass it to Deserialize with
 * one fixed target type. None of them looks at the header, so the caller must pick the parser that
 * matches the message type, as Parse does by filtering on header type before calling one. All
 * follow the same pattern, so adding a message type means adding one more method of the same
 * shape.
 */
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Data.Operations;

namespace Meltalia.Tray.Messages
{
    /// <summary>
    /// Turns the payload of a received message into its typed response object. These are used as
    /// parsers with Parse, which catches XmlException and DeserializationFailedException.
    /// </summary>
    public static class MessageParsers
    {
        /// <summary>
        /// Neither message nor Payload is checked for null, and nothing is caught here, so a call
        /// made outside Parse gets any Deserialize failure directly.
        /// </summary>
        public static CustomizationResponse ParseCustomizationResponse(this EndpointProto.GenericMessage message)
        {
            return message.Payload.Deserialize<CustomizationResponse>();
        }

        public static PubList ParsePubList(this EndpointProto.GenericMessage message)
        {
            return message.Payload.Deserialize<PubList>();
        }

        public static PubDetails ParsePubDetails(this EndpointProto.GenericMessage message)
        {
            return message.Payload.Deserialize<PubDetails>();
        }

        public static BrandingResponse ParseBranding(this EndpointProto.GenericMessage message)
        {
            return message.Payload.Deserialize<BrandingResponse>();
        }

        public static NewPubNotif ParseNewPubNotif(this EndpointProto.GenericMessage message)
        {
            return message.Payload.Deserialize<NewPubNotif>();
        }

        public static PubRespAck ParsePublicationResponseAck(this EndpointProto.GenericMessage message)
        {
            return message.Payload.Deserialize<PubRespAck>();
        }

        public static PubDef ParsePubDef(this EndpointProto.GenericMessage message)
        {
            return message.Payload.Deserialize<PubDef>();
        }

        /// <summary>
        /// ParseShowDef follows the same pattern, so the caller must make sure the message really
        /// carries a ShowDef payload.
        /// </summary>
        public static ShowDef ParseShowDef(this EndpointProto.GenericMessage message)
        {
            return message.Payload.Deserialize<ShowDef>();
        }
    }
}
