/*
 * Converts publication XML to and from PublicationDto. Reading validates against the schema and
 * the syntax version before deserializing, while writing serializes without any check. Both
 * directions build a new XmlSerializer for each call.
 */
using Meltalia.Tray.Data.Dto.Publications;
using System.Xml.Linq;

namespace Meltalia.Tray.Data.Operations {
  internal static class PublicationOperations {
    public static PublicationDto ValidateAndDeserializePublication(this XElement content) {
      // Throws before deserialization starts, so XML that fails the schema or version check never
      // reaches the XmlSerializer.
      content.ValidatePublication();
      return content.Deserialize<PublicationDto>(SerializationOperations.GetSerializerForType);
    }

    public static XElement SerializePublication(this PublicationDto publicationDto) => publicationDto.Serialize(SerializationOperations.GetSerializerForType);
  }
}
