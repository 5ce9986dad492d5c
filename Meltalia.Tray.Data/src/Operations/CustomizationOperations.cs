/*
 * Parses protobuf bytes into a Customization and returns it only when its syntax version equals
 * the current customization version; any other version raises UnsupportedVersionException.
 */
using Google.Protobuf;
using Meltalia.Tray.Data.Dto;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Data.Exceptions;
using static Meltalia.Tray.Data.Dto.Publications.CustomizationResponse.Types;

namespace Meltalia.Tray.Data.Operations {
  internal static class CustomizationOperations {
    /// <summary>
    /// Only syntax version 2 is accepted; any other value throws UnsupportedVersionException after
    /// a full parse.
    /// </summary>
    public static Customization ValidateAndDeserializeCustomization(this ByteString content) {
      // A malformed payload throws DeserializationFailedException here, before the version is
      // checked.
      var customization = content.Deserialize<Customization>();
      if (customization.SyntaxVersion == CurrentSyntaxVersions.CustomizationCurrentSyntaxVersion) {
        return customization;
      }

      var type = customization.GetType().ToString();
      // The type's full name fills both name arguments, followed by the expected version and then
      // the version found.
      throw new UnsupportedVersionException(type, type, (int) CurrentSyntaxVersions.CustomizationCurrentSyntaxVersion, (int) customization.SyntaxVersion);
    }
  }
}
