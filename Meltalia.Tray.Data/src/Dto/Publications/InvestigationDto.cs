/*
 * The XML shape of an investigation: Label and Type are attributes, and Description is a child
 * element.
 */
using System.Xml.Serialization;

namespace Meltalia.Tray.Data.Dto.Publications
{
    public class InvestigationDto
    {
        [XmlAttribute]
        public string Label { get; set; }

        [XmlAttribute]
        public string Type { get; set; }

        [XmlElement]
        public string Description { get; set; }
    }
}
