/*
 * Holds one question: Id and Label are XML attributes, while greeting, header, body, answers,
 * footer and comment are child elements; null properties are left out of the written XML.
 */
using System.Xml.Serialization;
using static System.String;

namespace Meltalia.Tray.Data.Dto.Publications
{
    public class QuestionDto
    {
        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string Label { get; set; }

        [XmlElement]
        public string Greeting { get; set; }

        [XmlElement]
        public string Header { get; set; }

        [XmlElement]
        public string Body { get; set; }

        [XmlElement]
        public AnswersDto Answers { get; set; }

        [XmlElement]
        public string Footer { get; set; }

        [XmlElement]
        public string Comment { get; set; }
    }
}
