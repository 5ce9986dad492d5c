using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Meltalia.Tray.Utils;

namespace Meltalia.Tray.Data.Dto.Responses
{
    /// <summary>
    /// Answers to one question, written as a Q element whose items become repeated A elements with
    /// no wrapper element.
    /// </summary>
    public class UserAnswerDto
    {
        /// <summary>
        /// used to pass Id of question being answered
        /// </summary>
        [XmlAttribute("QId")]
        public string QuestionId { get; set; }

        /// <summary>
        /// indicates if question associated with answer was skipped
        /// </summary>
        [XmlAttribute]
        public Boolean Skipped { get; set; }
        /// <summary>
        /// XmlSerializer calls this by naming convention; returning false drops the Skipped
        /// attribute, so only answers that were skipped carry it and a missing attribute reads back
        /// as false.
        /// </summary>
        public bool ShouldSerializeSkipped()
        {
            return Skipped;
        }

        /// <summary>
        /// list of answer items given for the question
        /// </summary>
        [XmlElement("A")]
        public List<UserAnswerItemDto> Items { get; set; } = new List<UserAnswerItemDto>();
    }

    /// <summary>
    /// One chosen answer for a question, written as an A element under its Q element.
    /// </summary>
    public class UserAnswerItemDto
    {
        ///<summary>
        /// used to pass Id of the answer
        /// </summary>
        [XmlAttribute("AId")]
        public string AnswerId { get; set; }

        /// <summary>
        /// numeric value of the answer, if any
        /// </summary>
        [XmlIgnore]
        public uint? Value { get; set; } = null;

        /// <summary>
        /// XmlSerializer cannot write a nullable uint as an attribute, so this non-nullable mirror
        /// is what goes into the V attribute in place of Value.
        /// </summary>
        [XmlAttribute("V")]
        public uint ValueSerializable
        {
            // A null Value reads as 0 here, but ShouldSerializeValueSerializable keeps that 0 out
            // of the output; an explicit 0 is still written, as V="0".
            get { return Value ?? 0; }
            // Reading any V attribute back sets Value, so an answer that had a value round-trips
            // with HasValue true and one without keeps Value null.
            set { Value = value; }
        }
        /// <summary>
        /// Found by XmlSerializer through the ShouldSerialize prefix plus the property name;
        /// renaming ValueSerializable without renaming this would start writing V="0" for answers
        /// that have no value.
        /// </summary>
        public bool ShouldSerializeValueSerializable()
        {
            return Value.HasValue;
        }
    }
}
