/*
 * Implements IDtoSerializer as one-line delegations to extension methods. Publications travel as
 * XML and are schema- and version-checked on reading. Responses, definitions and customizations
 * are protobuf, read through their ValidateAndDeserialize extensions. PubList and the last three
 * kinds are parsed as protobuf with no checks. None of the writing methods validates.
 */
using System.Xml.Linq;
using Google.Protobuf;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Data.Operations;

namespace Meltalia.Tray.Data.Services.Internal {
  internal class DtoSerializer : Interfaces.IDtoSerializer {
    public PublicationDto DeserializePublication(XElement publication) => publication.ValidateAndDeserializePublication();
    public XElement SerializePublication(PublicationDto publicationDto) => publicationDto.SerializePublication();
    public Response DeserializeResponse(ByteString response) => response.ValidateAndDeserializeResponse();
    /// <summary>
    /// Only the IMessage overload of Serialize fits this call, so the result is protobuf bytes, not
    /// XML.
    /// </summary>
    public ByteString SerializeResponse(Response response) => response.Serialize();
    public Publication.Types.Definition DeserializeDefinition(ByteString definition) => definition.ValidateAndDeserializeDefinition();
    public ByteString SerializeDefinition(Publication.Types.Definition definition) => definition.Serialize();
    public CustomizationResponse.Types.Customization DeserializeCustomization(ByteString customization) => customization.ValidateAndDeserializeCustomization();
    public PubList DeserializePubList(ByteString pub) => pub.DeserializePubList();

    /// <summary>
    /// These parse with no version check, unlike responses.
    /// </summary>
    public NewPubNotif DeserializeNewPubNotif(ByteString notif) => notif.Deserialize<NewPubNotif>();
    public PubDetails DeserializePubDetails(ByteString pub) => pub.Deserialize<PubDetails>();
    public PubRespAck DeserializePubRespAck(ByteString pubRespAck) => pubRespAck.Deserialize<PubRespAck>();
  }
}
