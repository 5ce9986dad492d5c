/*
 * Loads and compiles three schema sets once, on the first use of the class. The publication and
 * response sets come from resource strings. The definition set is cut from the publication schema,
 * so a Definition element can be validated on its own.
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using Meltalia.Tray.Data.Properties;

namespace Meltalia.Tray.Data.Operations {
  internal static class Schemas {
    public static readonly XmlSchemaSet PublicationSchema = new XmlSchemaSet();
    public static readonly XmlSchemaSet ResponseSchema = new XmlSchemaSet();
    public static readonly XmlSchemaSet DefinitionSchema = new XmlSchemaSet();

    static Schemas() {
      LoadSchema(PublicationSchema, Resources.publication);
      LoadSchema(ResponseSchema, Resources.response);
      // The sub-schema copies the publication root's attributes, so any targetNamespace declared
      // there carries over to the definition schema.
      LoadSchema(DefinitionSchema, SchemaOperations.CreateSubSchema(XElement.Parse(Resources.publication), subElementName: "Definition").ToString());
    }

    private static void LoadSchema(XmlSchemaSet schemaSet, string schema) {
      using (var stringReader = new StringReader(schema))
      using (var schemaReader = new XmlTextReader(stringReader)) {
        // A null target namespace makes the set use the namespace declared inside the schema
        // document.
        schemaSet.Add(targetNamespace: null, schemaDocument: schemaReader);
      }

      // Compile throws on schema errors. Because this runs inside the type initializer, such an
      // error makes every later access to Schemas fail.
      schemaSet.Compile();
    }
  }
}
