/*
 * Parses protobuf bytes into a publication Definition and accepts it only at the current
 * definition syntax version, throwing UnsupportedVersionException otherwise.
 */
using Google.Protobuf;
using Meltalia.Tray.Data.Dto;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Data.Exceptions;
using Definition = Meltalia.Tray.Data.Dto.Publications.Publication.Types.Definition;

namespace Meltalia.Tray.Data.Operations {
  internal static class DefinitionOperations {
    /// <summary>
    /// Definitions must carry syntax version 6, unlike responses and customizations, which use 2.
    /// </summary>
    public static Definition ValidateAndDeserializeDefinition(this ByteString content) {
      // An empty payload parses to a default message whose version field is zero, so it fails the
      // version check.
      var definition = content.Deserialize<Definition>();
      if (definition.SyntaxVersion == CurrentSyntaxVersions.DefinitionCurrentSyntaxVersion) {
        return definition;
      }

      // For this nested type, ToString yields the full name joined with '+' separators.
      var type = definition.GetType().ToString();
      throw new UnsupportedVersionException(type, type, (int) CurrentSyntaxVersions.DefinitionCurrentSyntaxVersion, (int) definition.SyntaxVersion);
    }
  }
}
