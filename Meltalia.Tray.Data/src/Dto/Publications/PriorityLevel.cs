/*
 * Priority level, written to XML by its XmlEnum text; Normal is the zero value and so the default.
 */
using System.Xml.Serialization;

namespace Meltalia.Tray.Data.Dto.Publications
{
    public enum PriorityLevel
    {
        [XmlEnum("normal")]
        Normal,

        [XmlEnum("urgent")]
        Urgent,

        [XmlEnum("everyonePriorityLevel")]
        EveryonePriorityLevel
    }
}
