/*
 * Maps a publication to and from a Publication XML element, with scalar fields as attributes and
 * schedule, trigger and definition as child elements. Schedule is ignored by the serializer and
 * reaches XML only through ScheduleSerializable, whose ShouldSerialize method drops the element
 * when no schedule is set. UsageType is written only when it isn't User, so a missing attribute
 * reads back as User, the zero value.
 */
using System.Xml.Serialization;

namespace Meltalia.Tray.Data.Dto.Publications
{
    [XmlRoot("Publication")]
    public class PublicationDto
    {
        public const int CurrentSyntaxVersion = 8;
        
        [XmlAttribute("UID")]
        public string Uid { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public int DataModelVersion { get; set; }

        [XmlAttribute]
        public string Description { get; set; }

        /// <summary>
        /// Starts at 8, so a parsed document without a SyntaxVersion attribute reads as 8, not
        /// zero.
        /// </summary>
        [XmlAttribute]
        public int SyntaxVersion { get; set; } = CurrentSyntaxVersion;

        [XmlAttribute]
        public PublicationStatus Status { get; set; }

        [XmlIgnore]
        public ScheduleDto Schedule { get; set; }

        [XmlElement("Schedule")]
        public ScheduleDto ScheduleSerializable
        {
            get
            {
                return Schedule;
            }

            set
            {
                Schedule = value;
            }
        }

        public bool ShouldSerializeScheduleSerializable ()
        {
            return Schedule != null;
        }

        [XmlElement]
        public TriggerDto Trigger { get; set; }

        [XmlElement]
        public DefinitionDto Definition { get; set; }

        [XmlAttribute("UsageType")]
        public UsageType UsageType { get; set; }

        public bool ShouldSerializeUsageType ()
        {
            return UsageType != UsageType.User;
        }
    }

    public enum PublicationStatus
    {
        [XmlEnum("draft")]
        Draft,

        [XmlEnum("published")]
        Published,

        [XmlEnum("retired")]
        Retired
    }

    public enum UsageType
    {
        [XmlEnum("user")]
        User,
        
        [XmlEnum("benchmark")]
        Benchmark
    }
}
