/*
 * Serializes an XDocument to an unindented string whose declaration names utf-8.
 */
namespace Meltalia.Tray.Utils.Extensions
{
    using System.IO;
    using System.Text;
    using System.Xml.Linq;

    /// <summary>
    ///     Helper to convert XDocument to string in utf8
    /// </summary>
    public static class XDocumentExtensions
    {
        public static string ToUtf8String(this XDocument document)
        {
            // Overwrites any declaration already on the caller's document, and the change remains
            // after the call.
            document.Declaration = new XDeclaration("1.0", "utf-8", null);

            using var writer = new StringWriterWithEncoding(Encoding.UTF8);

            document.Save(writer, SaveOptions.DisableFormatting);

            return writer.ToString();
        }

        /// <summary>
        /// StringWriter reports UTF-16 by default, and Save writes the writer's encoding into the
        /// declaration; overriding Encoding keeps it utf-8.
        /// </summary>
        private class StringWriterWithEncoding : StringWriter
        {
            public StringWriterWithEncoding(Encoding encoding)
            {
                Encoding = encoding;
            }

            public override Encoding Encoding { get; }
        }
    }
}
