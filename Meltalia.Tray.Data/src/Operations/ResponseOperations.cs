/*
 * Parses protobuf bytes into a Response and returns it only when its SyntaxVersion equals the
 * current response syntax version. Any other version throws UnsupportedVersionException, which
 * carries both numbers.
 */
using Google.Protobuf;
using Meltalia.Tray.Data.Dto;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Data.Exceptions;

namespace Meltalia.Tray.Data.Operations {
  internal static class ResponseOperations {
    public static Response ValidateAndDeserializeResponse(this ByteString content) {
      var response = content.Deserialize<Response>();
      if (response.SyntaxVersion == CurrentSyntaxVersions.ResponseCurrentSyntaxVersion) {
        return response;
      }

      // The runtime type name serves as both the data type and the version label. Both versions
      // are cast to int for the message: expected 2 and actual 1 read "T: Unsupported T version:
      // expected=2, actual=1".
      var type = response.GetType().ToString();
      throw new UnsupportedVersionException(type, type, (int) CurrentSyntaxVersions.ResponseCurrentSyntaxVersion, (int) response.SyntaxVersion);
    }
  }
}
