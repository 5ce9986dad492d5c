/*
 * The publication definition in the shape XmlSerializer maps it to, with DefinitionDto as the root
 * and NotificationDto and EmitterDto as its child elements. Scalar settings and enum values become
 * attributes, while texts and nested objects become elements. Each of the two lists sits in a
 * wrapper element that holds Question or Language items.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Meltalia.Tray.Data.Dto.Publications
{
    public class DefinitionDto
    {
        public const int CurrentSyntaxVersion = 6;

        [XmlAttribute]
        public int SyntaxVersion { get; set; } = CurrentSyntaxVersion;

        [XmlAttribute]
        public string DefaultLanguage { get; set; }

        [XmlAttribute]
        public string MainLanguage { get; set; }

        [XmlAttribute]
        public PriorityLevel Priority { get; set; }

        [XmlAttribute]
        public TrayDesign TrayDesign { get; set; }

        [XmlElement]
        public NotificationDto Notification { get; set; }

        [XmlElement]
        public EmitterDto Emitter { get; set; }

        [XmlArrayItem("Question")]
        public List<QuestionDto> Questions { get; set; } = new List<QuestionDto>();

        [XmlElement]
        public string FinalMessage { get; set; }

        [XmlArrayItem("Language")]
        public List<LanguageDto> Languages { get; set; } = new List<LanguageDto>();
    }

    public class NotificationDto
    {
        [XmlAttribute]
        public NotificationFrequency Frequency { get; set; }

        [XmlAttribute]
        public string Duration { get; set; }

        [XmlAttribute]
        public bool Skip { get; set; }

        [XmlElement]
        public string Subject { get; set; }

        [XmlElement]
        public string Footer { get; set; }
    }

    public class EmitterDto
    {
        [XmlElement]
        public string Name { get; set; }

        [XmlElement]
        public string Title { get; set; }

        [XmlElement]
        public string Picture { get; set; }
    }
}
