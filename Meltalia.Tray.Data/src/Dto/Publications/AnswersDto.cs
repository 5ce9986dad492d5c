/*
 * XML-serializable records of one answer set: AnswersDto holds its type, orientation and default
 * next as attributes, with each repeated Answer element read into an AnswerDto.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Meltalia.Tray.Data.Dto.Publications
{
    public class AnswersDto
    {
        [XmlAttribute]
        public AnswerType Type { get; set; }

        [XmlAttribute]
        public AnswerOrientation Orientation { get; set; }

        [XmlAttribute]
        public string DefaultNext { get; set; }

        /// <summary>
        /// Starts as an empty list, so a new AnswersDto never has null Items.
        /// </summary>
        [XmlElement("Answer")]
        public List<AnswerDto> Items { get; set; } = new List<AnswerDto>();
    }

    public class AnswerDto
    {
        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string Label { get; set; }

        [XmlAttribute]
        public string Next { get; set; }

        /// <summary>
        /// An absent Value attribute leaves it at zero.
        /// </summary>
        [XmlAttribute]
        public int Value { get; set; }

        [XmlAttribute]
        public string Caption { get; set; }
    }

    /// <summary>
    /// No XmlEnum here, so member names are the serialized text.
    /// </summary>
    public enum AnswerType
    {
        /// <summary>
        /// SingleAnswer is zero, the value of an unset Type.
        /// </summary>
        SingleAnswer, // Single Answer
        MultipleAnswer, // Multiple Answers
        Scale, // Numeric Scale
        NPS  // NPS
    }

    public enum AnswerOrientation
    {
        /// <summary>
        /// Default is zero, so an unset Orientation reads as Default.
        /// </summary>
        Default,
        Horizontal,
        Vertical
    }
}
