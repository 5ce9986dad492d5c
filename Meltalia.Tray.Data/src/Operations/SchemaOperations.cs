/*
 * Cuts a smaller XSD out of a full one. The result keeps the original root name and attributes and
 * holds only the first element declaration named subElementName, plus every top-level simpleType
 * and complexType.
 */
using System.Linq;
using System.Xml.Linq;

namespace Meltalia.Tray.Data.Operations {
  internal static class SchemaOperations {
    public static XElement CreateSubSchema(XElement schema, string subElementName) {
      // Descendants searches at any depth, so a nested local declaration becomes top-level in the
      // new schema. If no element has that name, First throws InvalidOperationException.
      var element = schema.Descendants(XName.Get("element", "http://www.w3.org/2001/XMLSchema")).First(el => el.Attribute("name").Value == subElementName);
      var simpleTypes = schema.Elements(XName.Get("simpleType", "http://www.w3.org/2001/XMLSchema"));
      var complexTypes = schema.Elements(XName.Get("complexType", "http://www.w3.org/2001/XMLSchema"));
      return new XElement(schema.Name, schema.Attributes(), element, simpleTypes, complexTypes);
    }
  }
}
