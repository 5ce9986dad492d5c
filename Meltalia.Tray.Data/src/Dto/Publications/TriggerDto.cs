using System.Xml.Serialization;

namespace Meltalia.Tray.Data.Dto.Publications
{
    public class TriggerDto
    {
        [XmlAttribute]
        public TriggerType Type { get; set; }

        /// <summary>
        /// Once one element sets Order, XmlSerializer requires it on every element, so any new
        /// element needs one too.
        /// </summary>
        [XmlElement(Order = 1)]
        public string Selector { get; set; }

        [XmlElement(Order = 2)]
        public InvestigationDto Investigation { get; set; }

        /// <summary>
        /// This field stands for the Investigation node as a raw xml string.
        /// </summary>
        [XmlElement(Order = 3)]
        public string InvestigationRaw { get; set; }
    }

    public enum TriggerType
    {
        [XmlEnum("investigation")]
        Investigation,

        [XmlEnum("remediation")]
        Remediation,

        [XmlEnum("manual")]
        Manual
    }
}
