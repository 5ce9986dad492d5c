/*
 * Validates an XML element against a compiled schema set, then checks its SyntaxVersion attribute
 * against the expected number. Schema errors go to a handler that reads the resource key from a
 * non-public GetRes property through reflection. The handler lets three keys pass and turns any
 * other key into ValidationFailedException. Publications are the only kind checked through the
 * public entry point.
 */
using System;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.Schema;
using Meltalia.Tray.Data.Exceptions;
using Meltalia.Tray.Data.Dto.Publications;

namespace Meltalia.Tray.Data.Operations {
  internal static class ValidationOperations {
    /// <summary>
    /// Resolved once and reused by GetRes for every validation error.
    /// </summary>
    private static readonly PropertyInfo GetResPropertyInfo = typeof(XmlSchemaException).GetProperty(name: "GetRes", bindingAttr: BindingFlags.Instance | BindingFlags.NonPublic);

    private static void Validate(this XElement content, int currentSyntaxVersion, XmlSchemaSet schemaSet = null) {
      if (schemaSet != null) {
        // Wrapping the element in a new document lets it be validated as a root. Errors the
        // handler does not skip abort validation at the first occurrence.
        new XDocument(content).Validate(schemaSet, ValidationEventHandler);
      }

      // The version is checked only after schema validation. A missing attribute or a non-numeric
      // value fails here with a framework exception, not UnsupportedVersionException.
      var syntaxVersion = int.Parse(content.Attribute("SyntaxVersion").Value);
      if (syntaxVersion != currentSyntaxVersion) {
        throw new UnsupportedVersionException(content.Name.LocalName, content.Name.LocalName, currentSyntaxVersion, syntaxVersion);
      }
    }

    private static string GetRes(Exception e) => (string) GetResPropertyInfo.GetValue(e, null);

    private static void ValidationEventHandler(object sender, ValidationEventArgs e) {
      // Ignore some errors, that can occur when a the schema file is not compatible with base schema
      var res = GetRes(e.Exception);
      // Errors with these keys are skipped and validation continues. Any other key throws.
      if (res != "Sch_UndeclaredAttribute" && res != "Sch_InvalidElementContent" && res != "Sch_InvalidElementContentExpecting") {
        throw new ValidationFailedException(e.Exception);
      }
    }

    public static void ValidatePublication(this XElement publication) => publication.Validate(PublicationDto.CurrentSyntaxVersion, Schemas.PublicationSchema);
  }
}
