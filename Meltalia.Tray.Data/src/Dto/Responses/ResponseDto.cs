using System.Xml.Serialization;
using System.Collections.Generic;
using Meltalia.Tray.Utils;

namespace Meltalia.Tray.Data.Dto.Responses
{
    /// <summary>
    /// Root of a stored response, written as a Response element with one Q child per answered
    /// question.
    /// </summary>
    [XmlRoot("Response")]
    public class ResponseDto
    {
        /// <summary>
        /// The default for SyntaxVersion, so every new ResponseDto is stamped with this version
        /// unless a caller sets another value.
        /// </summary>
        public const int CurrentSyntaxVersion = 2;

        /// <summary>
        /// Indicates the syntax version of the response.
        /// </summary>
        [XmlAttribute]
        public int SyntaxVersion { get; set; } = CurrentSyntaxVersion;

        /// <summary>
        /// Indicates the completion status of the response.
        /// </summary>
        [XmlAttribute]
        public ResponseStatus Status { get; set; }

        /// <summary>
        /// Uuid of Campaign or Publication answered
        /// </summary>
        [XmlAttribute]
        public string PublicationUid { get; set; }

        /// <summary>
        /// user answers
        /// </summary>
        [XmlElement("Q")]
        public List<UserAnswerDto> Answers { get; set; } = new List<UserAnswerDto>();
    }
}
