using System.Xml.Serialization;

namespace Meltalia.Tray.Data.Dto.Publications
{
    /// <summary>
    /// No XmlEnum here, so member names are the serialized text.
    /// </summary>
    public enum AnswerType
    {
        SingleAnswer, // Single Answer
        MultipleAnswer, // Multiple Answers
        Scale, // Numeric Scale
        NPS  // NPS
    }

    public enum AnswerOrientation
    {
        Default,
        Horizontal,
        Vertical
    }
}
