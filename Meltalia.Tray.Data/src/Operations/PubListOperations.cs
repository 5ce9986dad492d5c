/*
 * Parses protobuf bytes into a PubList through the generic Deserialize, without any version check.
 */
using Google.Protobuf;
using Meltalia.Tray.Data.Dto.Publications;

namespace Meltalia.Tray.Data.Operations {
  internal static class PubListOperations {
    public static PubList DeserializePubList(this ByteString content) => content.Deserialize<PubList>();
  }
}
