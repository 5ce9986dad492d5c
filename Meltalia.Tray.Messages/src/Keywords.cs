/*
 * Holds the string names of the message types exchanged with the endpoint. Each request sits
 * beside its reply or acknowledgement. Type checks such as IncomingMessageHasType compare with
 * ordinal ==, so case matters.
 */
namespace Meltalia.Tray.Messages
{
    public static class Keywords
    {
        /// <summary>
        /// Stands alone, with no paired reply type.
        /// </summary>
        public const string ByeId = "bye";

        public const string CustomizationRequestId = "customization_request";
        public const string CustomizationResponseId = "customization_response";

        public const string GetPubListId = "get_pub_list";
        public const string PubListId = "pub_list";

        public const string GetPubDetailsId = "get_pub_details";
        /// <summary>
        /// Grouped with the details request, though it asks only for a definition.
        /// </summary>
        public const string GetPubDefId = "get_pub_def";
        public const string PubDetailsId = "pub_details";

        public const string NewPubNotifId = "new_pub_notif";
        public const string NewPubNotifAckId = "new_pub_notif_ack";

        public const string PubRespId = "pub_resp";
        public const string PubRespAckId = "pub_resp_ack";

        /// <summary>
        /// These two have no request or acknowledgement beside them.
        /// </summary>
        public const string PubDefId = "pub_def";
        public const string ShowDefId = "show_def";

        public const string BrandingRequestId = "branding_request";
        public const string BrandingResponseId = "branding_response";
    }
}
