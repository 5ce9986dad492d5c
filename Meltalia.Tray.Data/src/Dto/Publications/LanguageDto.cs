using System.Collections.Generic;
using System.Xml.Serialization;

namespace Meltalia.Tray.Data.Dto.Publications
{
    public class LanguageDto
    {
        [XmlAttribute]
        public string Id { get; set; }

        /// <summary>
        /// Null when the status is unknown.
        /// </summary>
        [XmlIgnore]
        public LanguageStatus? Status { get; set; }

        /// <summary>
        /// XmlSerializer cannot write a nullable enum as an attribute, so this mirror carries it.
        /// </summary>
        [XmlAttribute("Status")]
        public LanguageStatus StatusSerializable
        {
            get { return Status ?? LanguageStatus.Valid; }
            set { Status = value; }
        }

        public bool ShouldSerializeStatusSerializable()
        {
            return Status.HasValue;
        }

        [XmlElement("Text")]
        public List<TextTranslationDto> Translations { get; set; } = new List<TextTranslationDto>();
    }

    public class TextTranslationDto
    {
        [XmlAttribute]
        public string Id { get; set; }

        [XmlText]
        public string Value { get; set; }
    }
}
