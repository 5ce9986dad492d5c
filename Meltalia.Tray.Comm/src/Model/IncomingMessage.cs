using Google.Protobuf;
using EndpointProto;

namespace Meltalia.Tray.Comm.Model
{
    /// <summary>
    /// A message from an agent to the Tray
    /// </summary>
    public class IncomingMessage
    {
        /// <summary>
        /// Is the message valid. A invalid message has additional information
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// In case of invalid message, informs of a reason
        /// </summary>
        public string ParsingFailure { get; set; }

        /// <summary>
        /// Raw data received from the agent (might be invalid)
        /// </summary>
        public ByteString OriginalMessage { get; set; }

        /// <summary>
        /// Message data in generic format
        /// </summary>
        public GenericMessage ParsedMessage { get; set; }

        /// <summary>
        /// Header information of the received message
        /// </summary>
        public Header Header { get; set; }

        /// <summary>
        /// The ID of the received message, as parsed from the payload
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// SID of the sender, as parsed from the payload
        /// </summary>
        public string UserSid { get; set; }
    }
}
