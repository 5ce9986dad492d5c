/*
 * Declares conversions for publication data: a PublicationDto to and from an XElement, and
 * protobuf messages to and from ByteString. Response and Definition convert both ways, while
 * customizations, publication lists, details, notifications and acknowledgements are only read
 * from bytes.
 */
using Meltalia.Tray.Data.Dto.Publications;
using System.Xml.Linq;
using Google.Protobuf;

namespace Meltalia.Tray.Data.Services.Interfaces
{
   public interface IDtoSerializer
    {
        PublicationDto DeserializePublication(XElement publication);

        XElement SerializePublication(PublicationDto publicationDto);

        Response DeserializeResponse(ByteString response);

        ByteString SerializeResponse(Response response);

        /// <summary>
        /// Definition is the type nested inside Publication, not a standalone message.
        /// </summary>
        ByteString SerializeDefinition(Publication.Types.Definition definition);

        Publication.Types.Definition DeserializeDefinition(ByteString definition);

        CustomizationResponse.Types.Customization DeserializeCustomization(ByteString customization);

        PubList DeserializePubList(ByteString pub);

        NewPubNotif DeserializeNewPubNotif(ByteString notif);

        PubDetails DeserializePubDetails(ByteString pub);

        PubRespAck DeserializePubRespAck(ByteString pubRespAck);
   }
}
